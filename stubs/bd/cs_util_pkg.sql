-- Stand-in for the ERP package CS_UTIL_PKG: the database makes the HTTP call itself.
CREATE EXTENSION IF NOT EXISTS plpython3u;
DROP SCHEMA IF EXISTS cs_util_pkg CASCADE;
CREATE SCHEMA cs_util_pkg;

-- Cuerpo y tipo de contenido de la respuesta a GET http://p_servidor:p_puerto p_url, o a POST
-- con p_datos como cuerpo (application/x-www-form-urlencoded) si se dan; una respuesta de error o
-- sin conexión es un error.
CREATE FUNCTION cs_util_pkg.llamada_url(p_servidor text, p_puerto numeric, p_url text, p_datos text,
  OUT p_resultado text, OUT p_tipo_contenido text)
LANGUAGE plpython3u AS $$
import urllib.request
datos = None if p_datos is None else p_datos.encode('utf-8')
with urllib.request.urlopen('http://%s:%d%s' % (p_servidor, int(p_puerto), p_url), datos, timeout=60) as respuesta:
    return respuesta.read().decode('latin-1'), respuesta.headers.get_content_type()
$$;
