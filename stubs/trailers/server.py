#!/usr/bin/env python3
"""Stand-in for the mobile title pages that the add-in reads trailers from (it asks for
http://m.imdb.com/title/<id>, which can't be reached here). Run it as the add-in's HTTP proxy:

    python3 stubs/trailers/server.py PORT [DATA_FOLDER]

and start the add-in with http_proxy=http://127.0.0.1:PORT. For GET /title/<id> it answers a page
holding `var trailers = <JSON>;` built from DATA_FOLDER/<id>.json (a list of {"format", "url"}),
and 404 for an id that has no file. DATA_FOLDER defaults to the data folder beside this file.
"""
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit

DATA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data')


class TitlePage(BaseHTTPRequestHandler):
    def do_GET(self):
        match = re.fullmatch(r'/title/(\w+)/?', urlsplit(self.path).path)
        path = match and os.path.join(DATA, match.group(1) + '.json')
        if not path or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path) as data:
            trailers = json.load(data)
        body = ('<html><head><script>var trailers = %s;</script></head><body></body></html>'
                % json.dumps(trailers)).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(('127.0.0.1', int(sys.argv[1])), TitlePage).serve_forever()
