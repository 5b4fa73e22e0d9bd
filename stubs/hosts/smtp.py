# Stand-in for the SMTP server of the [Mail Configuration] rows (smtp.example:2525), an aiosmtpd server that keeps each message it receives as an .eml file.
"""usage: smtp.py --mail DIR [--port 2525]

Listens on 127.0.0.1 without TLS (MailAPI uses STARTTLS on port 587 only). AUTH LOGIN/PLAIN is offered; a client that
authenticates must use an account of ACCOUNTS (the seed's mail rows); a client may also send without AUTH.
Each message is written to DIR/<time>-<n>.eml, headed by X-Envelope-From / X-Envelope-To lines (the RCPT TO list).
"""
import argparse, itertools, os, signal, time
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword

ACCOUNTS = {"robotools": "mail-password"}
counter = itertools.count(1)


class Keep:
    def __init__(self, folder):
        self.folder = folder

    async def handle_DATA(self, server, session, envelope):
        head = "X-Envelope-From: %s\r\nX-Envelope-To: %s\r\n" % (envelope.mail_from, ", ".join(envelope.rcpt_tos))
        name = os.path.join(self.folder, "%s-%d.eml" % (time.strftime("%Y%m%d-%H%M%S"), next(counter)))
        with open(name + ".part", "wb") as f:
            f.write(head.encode() + envelope.original_content)
        os.replace(name + ".part", name)
        print("kept", name, "from", envelope.mail_from, "to", envelope.rcpt_tos, flush=True)
        return "250 Message accepted for delivery"


def authenticate(server, session, envelope, mechanism, auth_data):
    ok = isinstance(auth_data, LoginPassword) and ACCOUNTS.get(auth_data.login.decode()) == auth_data.password.decode()
    return AuthResult(success=True, auth_data=auth_data) if ok else AuthResult(success=False, handled=False)  # 535


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--mail", required=True)
    parser.add_argument("--port", type=int, default=2525)
    args = parser.parse_args()
    os.makedirs(args.mail, exist_ok=True)
    controller = Controller(Keep(args.mail), hostname="127.0.0.1", port=args.port, server_hostname="smtp.example",
                            authenticator=authenticate, auth_require_tls=False, auth_required=False)
    controller.start()
    print("ready smtp on 127.0.0.1:%d" % args.port, flush=True)
    signal.sigwait({signal.SIGTERM, signal.SIGINT})
    controller.stop()


if __name__ == "__main__":
    main()
