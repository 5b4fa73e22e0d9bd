# Stand-in for the FTP servers fsmain/fsback1/fsback2.example:2120 (the Files/ tree Manager lists, sizes and downloads), a pyftpdlib server.
"""usage: ftp.py --root DIR [--port 2120]

Serves DIR (which holds Files/) on 127.0.0.1 to the accounts the code passes (FtpAPI, Manager.Client/Utilities/Burning.cs):
read-only for the clients' accounts, read-write for the account FtpAPI.Upload_file_to_ftp_server uses.
"""
import argparse
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import ThreadedFTPServer

READ, WRITE = "elr", "elradfmwMT"
ACCOUNTS = [("<user-name>", "<password>", READ),        # Manager.Client.cs Ftp_server_dns_list, Check_for_new_files_to_download
            ("software_client", "teststation", READ),   # Manager.Utilities.cs Download_software_verion
            ("<FTP_USER>", "<FTP_PASSWORD>", READ),     # Manager.Burning.cs Download_file_from_ftp
            ("FTP_USERNAME", "FTP_PASSWORD", WRITE)]    # FtpAPI.Upload_file_to_ftp_server, Check_if_file_exist


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        """Answers SIZE in ASCII mode too, as the Windows server does: Mono's FtpWebRequest sends SIZE without TYPE I."""
        current, self._current_type = self._current_type, "i"
        try:
            return super().ftp_SIZE(path)
        finally:
            self._current_type = current

    def ftp_OPTS(self, line):
        """UTF-8 names are the only ones this server has: accept Mono's "OPTS utf8 on" as the Windows server does."""
        if line.strip().lower() == "utf8 on":
            return self.respond("200 Always in UTF8 mode.")
        return super().ftp_OPTS(line)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--root", required=True)
    parser.add_argument("--port", type=int, default=2120)
    args = parser.parse_args()
    authorizer = DummyAuthorizer()
    for user, password, perm in ACCOUNTS:
        authorizer.add_user(user, password, args.root, perm=perm)
    handler = Handler
    handler.authorizer = authorizer
    handler.passive_ports = range(60000, 60100)
    handler.banner = "fsmain FTP stand-in ready"
    server = ThreadedFTPServer(("127.0.0.1", args.port), handler)
    print("ready ftp on 127.0.0.1:%d" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
