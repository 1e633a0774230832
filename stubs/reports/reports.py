#!/usr/bin/env python3
"""Stand-in for Oracle Reports: the servlet /reports/rwservlet and the command-line runtime
rwrun. It renders no report layout: it writes a plain one-page PDF (ASCII text after the usual
binary comment line) listing the report and its parameters, and honours destype: cache answers
the PDF (application/pdf), file writes it to desname, printer writes it to a spool folder named
for desname (REPORTS_SPOOL, by default /tmp/reports-spool); both answer text/html. A missing
report is an error.

  reports.py servlet PORT        serves http://127.0.0.1:PORT/reports/rwservlet?key=value&...
                                 (GET, or POST with the key=value&... in the body)
  reports.py rwrun key=value...  prints the answer; an error goes to stderr with exit code 1
"""
import os
import sys
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer


def pdf(lineas):
    escapar = lambda t: t.encode('ascii', 'replace').decode().replace('\\', '\\\\').replace('(', '\\(').replace(')', '\\)')
    contenido = 'BT /F1 10 Tf 13 TL 40 800 Td\n%s\nET' % '\n'.join('(%s) Tj T*' % escapar(l) for l in lineas)
    objetos = ['<< /Type /Catalog /Pages 2 0 R >>',
               '<< /Type /Pages /Kids [3 0 R] /Count 1 >>',
               '<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>',
               '<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>',
               '<< /Length %d >>\nstream\n%s\nendstream' % (len(contenido), contenido)]
    salida, posiciones = '%PDF-1.4\n%\xe2\xe3\xcf\xd3\n', []
    for numero, objeto in enumerate(objetos, 1):
        posiciones.append(len(salida))
        salida += '%d 0 obj\n%s\nendobj\n' % (numero, objeto)
    xref = len(salida)
    salida += 'xref\n0 %d\n0000000000 65535 f \n' % (len(objetos) + 1)
    salida += ''.join('%010d 00000 n \n' % p for p in posiciones)
    return salida + 'trailer\n<< /Size %d /Root 1 0 R >>\nstartxref\n%d\n%%%%EOF\n' % (len(objetos) + 1, xref)


def informe(parametros):
    """parametros: (key, value) pairs. Returns (content type, body)."""
    valores = {k.lower(): v for k, v in parametros}
    report = valores.get('report', '')
    if not report:
        raise ValueError('REP-0110: no se indicó el informe (report)')
    documento = pdf(['Informe: ' + report] + ['%s = %s' % (k, v) for k, v in parametros if k.lower() not in ('report', 'userid')])
    destino = valores.get('destype', 'cache').lower()
    if destino == 'cache':
        return 'application/pdf', documento
    if destino == 'file':
        ruta = valores['desname']
    elif destino == 'printer':
        carpeta = os.path.join(os.environ.get('REPORTS_SPOOL', '/tmp/reports-spool'), valores['desname'])
        os.makedirs(carpeta, exist_ok=True)
        ruta = os.path.join(carpeta, '%s-%d.pdf' % (os.path.basename(report), time.time_ns()))
    else:
        raise ValueError('REP-0004: destype %s no soportado' % destino)
    with open(ruta, 'w', encoding='latin-1') as fichero:
        fichero.write(documento)
    return 'text/html', '<html><body>Informe %s terminado: %s</body></html>' % (report, ruta)


class Servlet(BaseHTTPRequestHandler):
    def do_POST(self):
        self.do_GET(self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('latin-1'))

    def do_GET(self, consulta=None):
        url = urllib.parse.urlsplit(self.path)
        try:
            if url.path != '/reports/rwservlet':
                raise LookupError('No existe ' + url.path)
            estado, (tipo, cuerpo) = 200, informe(urllib.parse.parse_qsl(url.query if consulta is None else consulta, keep_blank_values=True))
        except Exception as error:
            estado, tipo, cuerpo = 404 if isinstance(error, LookupError) else 400, 'text/html', '<html><body>%s</body></html>' % error
        datos = cuerpo.encode('latin-1', 'replace')
        self.send_response(estado)
        self.send_header('Content-Type', tipo)
        self.send_header('Content-Length', str(len(datos)))
        self.end_headers()
        self.wfile.write(datos)


if __name__ == '__main__':
    if sys.argv[1:2] == ['servlet']:
        HTTPServer(('127.0.0.1', int(sys.argv[2])), Servlet).serve_forever()
    else:
        try:
            sys.stdout.write(informe([a.split('=', 1) for a in sys.argv[2:] if '=' in a])[1])
        except Exception as error:
            sys.exit(str(error))
