#!/usr/bin/env python3
"""Stand-in for the update mirrors that EMupdate reads (http://mirror-one.example and
http://mirror-two.example): serves a folder on 127.0.0.1 to requests in proxy form, for any
host. Start EMupdate with http_proxy=http://127.0.0.1:PORT and it reaches this server with its
mirror list unchanged. A request for http://HOST/executemanager/PATH gets FOLDER/PATH.

    python3 stubs/mirror.py FOLDER PORT
"""
import functools
import http.server
import sys
import urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        path = urllib.parse.urlsplit(path).path
        prefix = '/executemanager'
        if path.startswith(prefix + '/'):
            path = path[len(prefix):]
        return super().translate_path(path)


def main():
    folder, port = sys.argv[1], int(sys.argv[2])
    handler = functools.partial(Handler, directory=folder)
    http.server.ThreadingHTTPServer(('127.0.0.1', port), handler).serve_forever()


if __name__ == '__main__':
    main()
