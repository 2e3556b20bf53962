#!/usr/bin/env python3
"""Stand-in for the network services the product talks to (see README, "Stand-ins").

One small server on Python's standard library. It listens on 127.0.0.1 and answers by the
request's Host header, so the programs keep their real URLs once stubs/start-standins.sh has
pointed those host names at this machine:

  www.updates.example   the product's update server: /update/<name> is served from stubs/updates/

State that the services keep lives in the data folder (--data, default stubs/server/data).
"""
import argparse
import os
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
UPDATES = os.path.join(os.path.dirname(HERE), "updates")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def host(self):
        return (self.headers.get("Host") or "").split(":")[0].lower()

    def reply(self, code, body=b"", ctype="text/plain; charset=utf-8", headers=None):
        if isinstance(body, str):
            body = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def route(self):
        site = SITES.get(self.host())
        if site is None:
            return self.reply(404, "unknown host " + self.host())
        site(self)

    do_GET = do_POST = do_PUT = do_DELETE = do_HEAD = route


def updates_site(h):
    """www.updates.example: GET /update/<file> from stubs/updates/."""
    name = h.path.split("?")[0]
    if not name.startswith("/update/") or "/" in name[len("/update/"):]:
        return h.reply(404, "not found")
    path = os.path.join(UPDATES, name[len("/update/"):])
    if not os.path.isfile(path):
        return h.reply(404, "not found")
    with open(path, "rb") as f:
        h.reply(200, f.read(), "application/octet-stream")


SITES = {
    "www.updates.example": updates_site,
}


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--data", default=os.path.join(HERE, "data"))
    ap.add_argument("--http-port", type=int, default=80)
    args = ap.parse_args()
    os.makedirs(args.data, exist_ok=True)
    servers = [ThreadingHTTPServer(("127.0.0.1", args.http_port), Handler)]
    for s in servers[1:]:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    servers[0].serve_forever()


if __name__ == "__main__":
    main()
