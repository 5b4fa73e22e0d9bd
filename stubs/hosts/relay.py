# Stand-in for the remote-access relay on fsmain/fsback1/fsback2.example:8080 (/relay/), which HttpClientDevice talks to: it passes a robot's bytes to and from its serial line.
"""usage: relay.py --robot SERIAL=PORT [--robot ...] [--port 8080]

API as in the comment at the top of src/Server/HttpClientDevice.cs:
  POST   /relay/session?serial=&station=&session=   opens (or resumes) the robot's session; answers its id as text
  POST   /relay/session/<id>/tx                      the body goes to the robot
  GET    /relay/session/<id>/rx                      what the robot sent since the last GET
  DELETE /relay/session/<id>                         closes the session
One session per robot serial number. The relay is the robot's host: while a session is open it holds PORT (the host
end of a device stand-in's pseudo-terminal pair) open raw, and a thread reads what the robot sends into the session.
A serial number with no --robot answers 404; a second station asking for a robot that has a session takes it over.
"""
import argparse, itertools, os, re, select, termios, threading, tty, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Session:
    def __init__(self, number, serial, station, port):
        self.id, self.serial, self.station = number, serial, station
        self.fd = os.open(port, os.O_RDWR | os.O_NOCTTY | os.O_NONBLOCK)
        tty.setraw(self.fd, termios.TCSANOW)
        self.received, self.lock, self.open = bytearray(), threading.Lock(), True
        self.reader = threading.Thread(target=self._read, daemon=True)
        self.reader.start()

    def _read(self):
        while self.open:
            try:
                ready, _, _ = select.select([self.fd], [], [], 0.2)
                chunk = os.read(self.fd, 4096) if ready else b""
            except OSError:
                break
            if chunk:
                print("session %d rx %s" % (self.id, chunk.hex(" ")), flush=True)
                with self.lock:
                    self.received += chunk

    def send(self, data):
        print("session %d tx %s" % (self.id, data.hex(" ")), flush=True)
        view = memoryview(data)
        while view:
            select.select([], [self.fd], [], 1.0)
            try:
                view = view[os.write(self.fd, view):]
            except BlockingIOError:
                pass

    def take(self):
        with self.lock:
            data, self.received = bytes(self.received), bytearray()
        return data

    def close(self):
        # the reader ends first: a new session of the robot may get the same fd number, and two readers of one
        # terminal would take each other's bytes
        self.open = False
        self.reader.join()
        os.close(self.fd)


class Relay:
    def __init__(self, robots):
        self.robots, self.sessions, self.lock, self.ids = robots, {}, threading.Lock(), itertools.count(1)

    def open(self, serial, station, previous):
        with self.lock:
            current = next((s for s in self.sessions.values() if s.serial == serial), None)
            if current and (current.id == previous or current.station == station):
                current.station = station
                return current.id
            if current:  # another station takes the robot over
                self.close(current.id)
            session = Session(next(self.ids), serial, station, self.robots[serial])
            self.sessions[session.id] = session
            print("session %d: robot %s, station %s" % (session.id, serial, station), flush=True)
            return session.id

    def close(self, number):
        session = self.sessions.pop(number, None)
        if session:
            session.close()
            print("session %d closed" % number, flush=True)
        return session is not None


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_request(self, code="-", size="-"):
        if not (self.command == "GET" and code == 200):  # a pull every 100 ms would flood the log
            super().log_request(code, size)

    def log_message(self, fmt, *args):
        print(fmt % args, flush=True)

    def _send(self, code, body=b""):
        self.send_response(code)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def _route(self):
        url = urllib.parse.urlsplit(self.path)
        match = re.fullmatch(r"/relay/session(?:/(\d+)(/tx|/rx)?)?", url.path)
        query = {k: v[0] for k, v in urllib.parse.parse_qs(url.query).items()}
        if not match:
            return None, None, query
        return (int(match.group(1)) if match.group(1) else None), match.group(2), query

    def _session(self, number):
        return self.server.relay.sessions.get(number)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        number, action, query = self._route()
        relay = self.server.relay
        if number is None and action is None and self.path.startswith("/relay/session?"):
            serial, station = query.get("serial", ""), query.get("station", "")
            if serial not in relay.robots:
                return self._send(404, b"unknown robot")
            if not station:
                return self._send(400, b"station name needed")
            try:
                previous = int(query.get("session", "0"))
            except ValueError:
                return self._send(400, b"bad session id")
            try:
                return self._send(200, str(relay.open(serial, station, previous)).encode())
            except OSError as error:
                return self._send(503, str(error).encode())
        session = self._session(number)
        if action != "/tx" or session is None:
            return self._send(404)
        session.send(body)
        self._send(200)

    def do_GET(self):
        number, action, _ = self._route()
        session = self._session(number)
        if action != "/rx" or session is None:
            return self._send(404)
        self._send(200, session.take())

    def do_DELETE(self):
        number, action, _ = self._route()
        with self.server.relay.lock:
            closed = action is None and number is not None and self.server.relay.close(number)
        self._send(200 if closed else 404)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--robot", action="append", default=[], help="SERIAL=PORT")
    parser.add_argument("--port", type=int, default=8080)
    args = parser.parse_args()
    robots = dict(r.split("=", 1) for r in args.robot)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.relay = Relay(robots)
    print("ready relay on 127.0.0.1:%d for %s" % (args.port, ", ".join("%s at %s" % r for r in robots.items())), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
