#!/usr/bin/env python3
"""Stand-in for the Nortetia web service and update feed, on 127.0.0.1 only.

POST /api/auth    header "Authorization: api_key KEY", form fields email and password:
                  200 {"user":{"id":N}} for a known account, else 401 with a "Status: 401" header.
POST /api/upload  multipart form with api_key, user_id and file: keeps the file, byte for byte,
                  under its (URL-decoded) name, in a new folder of its own in the uploads folder
                  (a document name may come again), and answers
                  {"document":{"name":...,"size":...}}; a bad key or user gets 401 likewise.
GET  /appcast.xml the appcast file given on the command line.
The key and accounts come from a JSON file: {"apiKey": "...", "accounts": [{"email", "password", "id"}]}.
"""
import argparse
import json
import os
import re
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote_plus


def multipart(body, content_type):
    """The parts of a multipart body as {name: (filename, bytes)}, with CRLF or LF line ends."""
    delimiter = b"--" + re.search(r"boundary=(.+)", content_type).group(1).encode()
    chunks = body.split(delimiter)
    newline = b"\r\n" if chunks[1].startswith(b"\r\n") else b"\n"
    parts = {}
    for chunk in chunks[1:-1]:
        head, _, value = chunk[len(newline):].partition(newline * 2)
        head = head.decode()
        name = re.search(r'name="([^"]*)"', head).group(1)
        filename = re.search(r'filename="([^"]*)"', head)
        parts[name] = (filename and unquote_plus(filename.group(1)), value[:-len(newline)])
    return parts


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, document=None):
        body = json.dumps(document if status == 200 else {"error": "unauthorized"}).encode()
        self.send_response(status)
        if status != 200:
            self.send_header("Status", str(status))
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        if self.path != "/appcast.xml":
            return self.send_error(404)
        with open(self.server.args.appcast, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/rss+xml")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        config = self.server.config
        if self.path == "/api/auth":
            form = {k: v[0] for k, v in parse_qs(body.decode()).items()}
            account = next((a for a in config["accounts"] if a["email"] == form.get("email")
                            and a["password"] == form.get("password")), None)
            if account is None or self.headers.get("Authorization") != "api_key " + config["apiKey"]:
                return self.answer(401)
            return self.answer(200, {"user": {"id": account["id"]}})
        if self.path == "/api/upload":
            parts = multipart(body, self.headers["Content-Type"])
            key = parts.get("api_key", (None, b""))[1].decode()
            user = parts.get("user_id", (None, b""))[1].decode()
            if key != config["apiKey"] or user not in [str(a["id"]) for a in config["accounts"]]:
                return self.answer(401)
            filename, content = parts["file"]
            folder = os.path.join(self.server.args.uploads, uuid.uuid4().hex)
            os.makedirs(folder)
            with open(os.path.join(folder, os.path.basename(filename)), "wb") as f:
                f.write(content)
            return self.answer(200, {"document": {"name": filename, "size": len(content)}})
        self.send_error(404)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8087)
    parser.add_argument("--accounts", required=True)
    parser.add_argument("--uploads", required=True)
    parser.add_argument("--appcast", required=True)
    args = parser.parse_args()
    os.makedirs(args.uploads, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.args = args
    with open(args.accounts) as f:
        server.config = json.load(f)
    server.serve_forever()


if __name__ == "__main__":
    main()
