#!/usr/bin/env python3
"""Stand-in for a SharePoint server: serves one site collection, described by a site data file
(see site.xml), to the stand-in client library in stubs/Microsoft.SharePoint.Client, at any site
URL on 127.0.0.1.

  GET  <site URL>/_vti_bin/site.xml      the site collection: the data file, with the site URL as
                                         requested and the storage percentage used worked out
  POST <site URL>/_forms/default.aspx    the sign-in page (UserName, Password): a stand-in for the
                                         sign-in service; a right account gets a FedAuth cookie

Started with accounts (--user NAME:PASSWORD), it refuses with 403 every data request without a
FedAuth cookie it issued. Started without, it lets every request through: it stands in for Windows
authentication, which cannot be checked here. --tls serves HTTPS with a self-signed certificate
made at start. It prints its base URL once it listens; --port 0 takes a free port.
"""
import argparse
import copy
import http.cookies
import http.server
import os
import secrets
import ssl
import subprocess
import sys
import tempfile
import urllib.parse
import xml.etree.ElementTree as ET

DATA_PATH = "/_vti_bin/site.xml"
SIGN_IN_PATH = "/_forms/default.aspx"


def main():
    parser = argparse.ArgumentParser(description=__doc__.split("\n\n")[0])
    parser.add_argument("site_file")
    parser.add_argument("--port", type=int, default=8080)
    parser.add_argument("--user", action="append", default=[], metavar="NAME:PASSWORD")
    parser.add_argument("--tls", action="store_true")
    args = parser.parse_args()

    site = ET.parse(args.site_file).getroot()
    site.set("StoragePercentageUsed", repr(int(site.get("Storage")) / int(site.get("StorageQuota"))))
    accounts = dict(user.split(":", 1) for user in args.user)
    tokens = set()
    scheme = "https" if args.tls else "http"

    class Handler(http.server.BaseHTTPRequestHandler):
        def do_GET(self):
            path = urllib.parse.urlsplit(self.path).path
            if not path.endswith(DATA_PATH):
                return self.send_error(404)
            if accounts and not self.signed_in():
                return self.send_error(403)
            answer = copy.deepcopy(site)
            answer.set("Url", f"{scheme}://{self.headers['Host']}{path[:-len(DATA_PATH)]}")
            self.reply(ET.tostring(answer, encoding="utf-8"), "text/xml; charset=utf-8")

        def do_POST(self):
            length = int(self.headers.get("Content-Length", 0))
            form = urllib.parse.parse_qs(self.rfile.read(length).decode("utf-8"))
            if not urllib.parse.urlsplit(self.path).path.endswith(SIGN_IN_PATH):
                return self.send_error(404)
            name = form.get("UserName", [""])[0]
            if name not in accounts or accounts[name] != form.get("Password", [""])[0]:
                return self.send_error(403, "Sign-in refused")
            token = secrets.token_hex(16)
            tokens.add(token)
            self.reply(b"<html><body>Signed in</body></html>", "text/html", f"FedAuth={token}; Path=/; HttpOnly")

        def signed_in(self):
            cookie = http.cookies.SimpleCookie(self.headers.get("Cookie", ""))
            return "FedAuth" in cookie and cookie["FedAuth"].value in tokens

        def reply(self, body, content_type, cookie=None):
            self.send_response(200)
            self.send_header("Content-Type", content_type)
            self.send_header("Content-Length", str(len(body)))
            if cookie:
                self.send_header("Set-Cookie", cookie)
            self.end_headers()
            self.wfile.write(body)

    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    if args.tls:
        folder = tempfile.mkdtemp()
        cert, key = os.path.join(folder, "cert.pem"), os.path.join(folder, "key.pem")
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "1",
                        "-subj", "/CN=localhost", "-keyout", key, "-out", cert],
                       check=True, capture_output=True)
        context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        context.load_cert_chain(cert, key)
        server.socket = context.wrap_socket(server.socket, server_side=True)
    print(f"{scheme}://127.0.0.1:{server.server_address[1]}", flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        sys.exit(0)


if __name__ == "__main__":
    main()
