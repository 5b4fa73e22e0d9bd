# Stand-in for the web hosts on port 80: the files servers fsmain/fsback1/fsback2.example (/rt/Files/) and the ERP "Priority" web service on testersmain.example (/PriorityService/).
"""One HTTP server on 127.0.0.1:80 that dispatches by path, whatever the Host header names.

/rt/Files/<path>   the files tree <files>/Files/<path> (the tree the FTP stand-in serves too).
                   HEAD: size (Content-Length) and Last-Modified, anonymous (HttpAPI.File_size sends no credentials);
                   credentials that are sent must be right. GET: Basic credentials of an account in ACCOUNTS, else 401.
                   A folder answers an HTML list of its entries. Repeated slashes count as one.
/PriorityService/  the ERP web service, wire format as in src/Server/API/PriorityAPI.cs: GET GetRobotData and
                   CheckStolenRobot (?SerialNumber=), POST UpdateMainboardVersion and UpdateParameters (form fields);
                   answers text/plain "Key=Value" lines in a fixed order. The robots live in a JSON file that POSTs update.

usage: web.py --files DIR --robots FILE [--port 80]
"""
import argparse, base64, datetime, email.utils, html, json, os, posixpath, re, threading, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

# user -> password, as Manager passes them (Manager.Utilities.cs File_download_http; Manager.Client.cs Http_server_dns_list)
ACCOUNTS = {"RoboTools": "<http-password>", "<user-name>": "<password>"}
FILES_PREFIX, ERP_PREFIX = "/rt/Files/", "/PriorityService/"
ROBOT_FIELDS = ["SerialNumber", "PartNumber", "PartDescription", "Stolen", "MainboardSerialNumber", "MainboardVersion",
                "SoftwareVersionId", "ProductionDate", "ShipmentDate", "Customer", "Dealer", "Country", "WarrantyEndDate",
                "ModelId", "ModelName", "BrandId", "LastUpdate", "Platform"]
PLATFORMS = {1: "RS Robot", 2: "RC Robot", 3: "RX Robot", 4: "RT Robot", 5: "RK Robot"}  # RobotType numbers
SERIAL = re.compile(r"^[A-Za-z0-9]{4,20}$")
NOT_FOUND, NOT_VALID = "No Data Found", "Parameter input is not valid"


class Erp:
    """The robots file: {"Status": "200", "SoftwareByMainboard": {platform: {mainboard version: id}}, "Robots": {serial: {...}}}"""

    def __init__(self, path):
        self.path, self.lock = path, threading.Lock()

    def _load(self):
        with open(self.path, encoding="utf-8") as f:
            return json.load(f)

    def _save(self, data):
        with open(self.path + ".tmp", "w", encoding="utf-8") as f:
            json.dump(data, f, indent=2)
        os.replace(self.path + ".tmp", self.path)

    @staticmethod
    def _answer(status, error, pairs):
        return ["Status=" + str(status), "ErrorMsg=" + error] + [k + "=" + str(v) for k, v in pairs]

    def handle(self, operation, fields):
        with self.lock:
            data = self._load()
            status = str(data.get("Status", "200"))
            robots = data.setdefault("Robots", {})
            serial = fields.get("SerialNumber", "")
            robot = robots.get(serial) if SERIAL.match(serial) else None
            error = "" if robot is not None else (NOT_FOUND if SERIAL.match(serial) else NOT_VALID)
            if status != "200":  # 220: the ERP is not reachable from the service, 250: maintenance
                error, robot = "The service is not available", None
            now = datetime.datetime.now().strftime("%Y-%m-%d %H:%M:%S")

            if operation == "GetRobotData":
                values = robot or {}
                return self._answer(status, error, [(k, serial if k == "SerialNumber" else values.get(k, "")) for k in ROBOT_FIELDS])
            if operation == "CheckStolenRobot":
                values = robot or {}
                return self._answer(status, error, [("SerialNumber", serial), ("MainboardSerialNumber", values.get("MainboardSerialNumber", "")),
                                                    ("ReportDate", values.get("ReportDate", "")), ("Stolen", values.get("Stolen", ""))])
            if operation not in ("UpdateMainboardVersion", "UpdateParameters"):
                return None
            if not error:
                error = self._check_update(robot, fields, operation)
            if operation == "UpdateMainboardVersion":
                if not error:
                    robot.update(MainboardSerialNumber=fields["MainboardSerialNumber"], MainboardVersion=fields["MainboardVersion"], LastUpdate=now)
                    self._save(data)
                return self._answer(status, error, [("SerialNumber", serial), ("MainboardVersion", robot["MainboardVersion"] if not error else "")])
            if not error:  # UpdateParameters, a mainboard replacement: the new board may need another software version
                by_board = data.get("SoftwareByMainboard", {}).get(robot.get("Platform", ""), {})
                robot.update(MainboardSerialNumber=fields["MainboardSerialNumber"], MainboardVersion=fields["MainboardVersion"], LastUpdate=now,
                             SoftwareVersionId=str(by_board.get(fields["MainboardVersion"], robot.get("SoftwareVersionId", ""))))
                self._save(data)
            return self._answer(status, error, [("SerialNumber", serial), ("SoftwareVersionId", robot["SoftwareVersionId"] if not error else "")])

    @staticmethod
    def _check_update(robot, fields, operation):
        try:
            robot_type, version = int(fields.get("RobotType", "")), int(fields.get("MainboardVersion", ""))
        except ValueError:
            return NOT_VALID
        if PLATFORMS.get(robot_type) != robot.get("Platform") or version < 0 or not SERIAL.match(fields.get("MainboardSerialNumber", "")):
            return NOT_VALID
        if operation == "UpdateParameters" and fields.get("Procedure") != "Mainboard_replacement":
            return NOT_VALID
        fields["MainboardVersion"] = str(version)
        return ""


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # keep-alive, and "Expect: 100-continue" answered as HttpWebRequest expects
    server_version = "StandIn/1.0"

    def log_message(self, fmt, *args):
        print("%s %s" % (self.address_string(), fmt % args), flush=True)

    def _send(self, code, body=b"", content_type="text/plain; charset=utf-8", headers=(), head=False):
        self.send_response(code)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        for name, value in headers:
            self.send_header(name, value)
        self.end_headers()
        if not head:
            self.wfile.write(body)

    def _path(self):
        path = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path)
        return re.sub("/+", "/", path)

    def do_HEAD(self):
        self._files(head=True) if self._path().startswith(FILES_PREFIX) else self._send(404, head=True)

    def do_GET(self):
        path = self._path()
        if path.startswith(FILES_PREFIX):
            return self._files(head=False)
        if path.startswith(ERP_PREFIX):
            query = urllib.parse.parse_qs(urllib.parse.urlsplit(self.path).query)
            return self._erp(path[len(ERP_PREFIX):], {k: v[0] for k, v in query.items()}, ("GetRobotData", "CheckStolenRobot"))
        self._send(404, b"not found")

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("utf-8", "replace")
        path = self._path()
        if not path.startswith(ERP_PREFIX):
            return self._send(405 if path.startswith(FILES_PREFIX) else 404)
        form = {k: v[0] for k, v in urllib.parse.parse_qs(body, keep_blank_values=True).items()}
        self._erp(path[len(ERP_PREFIX):], form, ("UpdateMainboardVersion", "UpdateParameters"))

    def _erp(self, operation, fields, allowed):
        lines = self.server.erp.handle(operation, fields) if operation in allowed else None
        if lines is None:
            return self._send(404, b"unknown operation")
        self._send(200, ("\r\n".join(lines) + "\r\n").encode("utf-8"))

    def _authorized(self, anonymous_ok):
        header = self.headers.get("Authorization")
        if header is None:
            return anonymous_ok
        try:
            scheme, token = header.split(None, 1)
            user, _, password = base64.b64decode(token).decode("utf-8").partition(":")
        except ValueError:
            return False
        return scheme.lower() == "basic" and ACCOUNTS.get(user) == password

    def _files(self, head):
        if not self._authorized(anonymous_ok=head):
            return self._send(401, b"credentials needed", headers=[("WWW-Authenticate", 'Basic realm="Files"')], head=head)
        relative = posixpath.normpath(self._path()[len(FILES_PREFIX):] or ".")
        if relative.startswith(".."):
            return self._send(403, head=head)
        local = os.path.join(self.server.files, "Files", relative)
        if os.path.isdir(local):
            items = "".join('<li><a href="%s">%s</a></li>' % (urllib.parse.quote(n + ("/" if os.path.isdir(os.path.join(local, n)) else "")), html.escape(n))
                            for n in sorted(os.listdir(local)))
            return self._send(200, ("<html><body><ul>%s</ul></body></html>" % items).encode(), "text/html; charset=utf-8", head=head)
        if not os.path.isfile(local):
            return self._send(404, b"not found", head=head)
        with open(local, "rb") as f:
            data = f.read()
        modified = email.utils.formatdate(os.path.getmtime(local), usegmt=True)
        self._send(200, data, "application/octet-stream", [("Last-Modified", modified)], head=head)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--files", required=True)
    parser.add_argument("--robots", required=True)
    parser.add_argument("--port", type=int, default=80)
    args = parser.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.files, server.erp = os.path.abspath(args.files), Erp(args.robots)
    print("ready web on 127.0.0.1:%d" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
