#!/usr/bin/env python3
# Stand-in for the update server: serves the files of one folder on 127.0.0.1 to an updater
# that uses it as its HTTP proxy (GET http://host/path gives the file named by the path's last part).
# Usage: python3 serwer.py <folder> <port>
import http.server
import os
import sys

folder, port = sys.argv[1], int(sys.argv[2])


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = os.path.join(folder, self.path.rsplit("/", 1)[-1])
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
