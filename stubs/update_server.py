#!/usr/bin/env python3
"""Stand-in for the update server that PribeTro's Update asks (the real one can't be had here).

Serves one release on 127.0.0.1:
  GET /update.html?app=&version=&channel=&type=&lang=  -> JSON {version, filename, filearg, urls, update}
  GET /files/<filename>                                -> the release file
"update" is true only when the asked version is lower than the release's.
Usage: update_server.py --version 1.2.0 --file PATH [--arg ARGS] [--port N]
then point PRIBETRO_API_URL at http://127.0.0.1:N/update.html
"""
import argparse, json, os, urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer

def version_tuple(text):
    try:
        return tuple(int(part) for part in text.split("."))
    except ValueError:
        return ()

class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        name = os.path.basename(options.file)
        base = "http://127.0.0.1:%d/" % self.server.server_port
        if url.path == "/update.html":
            asked = urllib.parse.parse_qs(url.query).get("version", [""])[0]
            body = json.dumps({
                "version": options.version, "filename": name, "filearg": options.arg,
                "urls": {"file": base + "files/" + urllib.parse.quote(name), "web": base,
                         "history": base + "history", "licence": base + "licence", "privacy": base + "privacy"},
                "update": version_tuple(asked) < version_tuple(options.version)}).encode()
            kind = "application/json"
        elif url.path == "/files/" + urllib.parse.quote(name):
            with open(options.file, "rb") as f:
                body = f.read()
            kind = "application/octet-stream"
        else:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

parser = argparse.ArgumentParser()
parser.add_argument("--version", required=True)
parser.add_argument("--file", required=True)
parser.add_argument("--arg", default="")
parser.add_argument("--port", type=int, default=8765)
options = parser.parse_args()
server = HTTPServer(("127.0.0.1", options.port), Handler)
print("update server on http://127.0.0.1:%d/update.html" % server.server_port, flush=True)
server.serve_forever()
