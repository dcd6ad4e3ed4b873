# Stand-in for the patcher's two outside services, on 127.0.0.1 at the port given:
# the public IP service (GET .../PublicIP.aspx) and the download web service
# (SOAP GetGameDetailSequence of .../wsBetaKeyDownload.asmx), which lists the patches
# under stubs/patches/<gameServiceID>/<version>.zip and serves them.
import os, sys, xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

PATCHES = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'patches')
TEMPURI = '{http://tempuri.org/}'


class Handler(BaseHTTPRequestHandler):
    def send(self, status, content_type, body):
        self.send_response(status)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = self.path.split('?')[0]
        if path.endswith('/PublicIP.aspx'):
            return self.send(200, 'text/plain', self.client_address[0].encode())
        parts = path.strip('/').split('/')
        if len(parts) == 3 and parts[0] == 'patches' and parts[1].isdigit():
            file = os.path.join(PATCHES, parts[1], os.path.basename(parts[2]))
            if os.path.isfile(file):
                with open(file, 'rb') as f:
                    return self.send(200, 'application/zip', f.read())
        self.send(404, 'text/plain', b'Not found')

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        call = ET.fromstring(body).find('.//' + TEMPURI + 'GetGameDetailSequence')
        if call is None:
            return self.send(400, 'text/plain', b'Unknown SOAP method')
        game_service_id = call.findtext(TEMPURI + 'gameServiceID')
        self.log_message('GetGameDetailSequence gameServiceID=%s ipAddress=%s',
                         game_service_id, call.findtext(TEMPURI + 'ipAddress'))
        folder = os.path.join(PATCHES, game_service_id)
        names = os.listdir(folder) if game_service_id.isdigit() and os.path.isdir(folder) else []
        versions = sorted(int(n[:-4]) for n in names if n.endswith('.zip') and n[:-4].isdigit())
        files = ''.join(
            '<FilesDownload><FileName>%d</FileName><FileSize>%d</FileSize><UrlDownload>%s</UrlDownload></FilesDownload>'
            % (v, os.path.getsize(os.path.join(folder, '%d.zip' % v)),
               escape('http://%s/patches/%s/%d.zip' % (self.headers['Host'], game_service_id, v)))
            for v in versions)
        self.send(200, 'text/xml; charset=utf-8', (
            '<?xml version="1.0" encoding="utf-8"?>'
            '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
            '<GetGameDetailSequenceResponse xmlns="http://tempuri.org/"><GetGameDetailSequenceResult>'
            '<UrlDownload>%s</UrlDownload>'
            '</GetGameDetailSequenceResult></GetGameDetailSequenceResponse></soap:Body></soap:Envelope>'
            % files).encode())


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
