#!/usr/bin/env python3
# Stand-in for the workflow web site's Process2.aspx, which the notification service asks (a host program, not part
# of this project). It serves 127.0.0.1:PORT and answers from the files of FOLDER:
#   ?action=GetuUserAction&WorkflowID=W&ActivityName=..&UserName=..  -> FOLDER/actions/W.txt, else actions/default.txt
#       ("listen,assign,approveTitle#rejectTitle", e.g. "True,False,Approve#Reject")
#   ?action=RetriveformContent&formName=F&UserName=..                -> FOLDER/forms/F.html, else forms/default.html
# A missing file is answered 404. The answers are HTTP/1.1 with a Content-Length on a connection kept open, as an
# ASP.NET site answers.
# Usage: python3 website.py PORT FOLDER
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

ANSWERS = {'GetuUserAction': ('actions', 'WorkflowID', '.txt'), 'RetriveformContent': ('forms', 'formName', '.html')}


class Process2(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_POST(self):
        self.rfile.read(int(self.headers.get('Content-Length') or 0))
        url = urlsplit(self.path)
        query = parse_qs(url.query)
        answer = ANSWERS.get(query.get('action', [''])[0]) if url.path.endswith('/Process2.aspx') else None
        body = None
        if answer:
            folder = os.path.join(sys.argv[2], answer[0])
            for name in (query.get(answer[1], [''])[0], 'default'):
                path = os.path.join(folder, os.path.basename(name) + answer[2])
                if name and os.path.isfile(path):
                    with open(path, 'rb') as f:
                        body = f.read()
                    break
        self.send_response(200 if body is not None else 404)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(body or b'')))
        self.end_headers()
        self.wfile.write(body or b'')

    do_GET = do_POST


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Process2).serve_forever()
