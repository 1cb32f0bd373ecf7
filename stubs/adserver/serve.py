# Stand-in for the cross-promotion ad server: asked as an HTTP proxy (HTTP_PROXY), it answers any
# URL with the file of this folder that the URL's path names: ads.php, then the ad's image.
import http.server, os, sys, urllib.parse

here = os.path.dirname(os.path.abspath(__file__))

class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = os.path.join(here, os.path.basename(urllib.parse.urlsplit(self.path).path))
        if not os.path.isfile(path):
            return self.send_error(404)
        data = open(path, "rb").read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
