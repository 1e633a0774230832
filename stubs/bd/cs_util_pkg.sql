-- Stand-in for the ERP package CS_UTIL_PKG: the database makes the HTTP GET itself.
CREATE EXTENSION IF NOT EXISTS plpython3u;
DROP SCHEMA IF EXISTS cs_util_pkg CASCADE;
CREATE SCHEMA cs_util_pkg;

-- Cuerpo y tipo de contenido de la respuesta a GET http://p_servidor:p_puerto p_url; una
-- respuesta de error o sin conexión es un error.
CREATE FUNCTION cs_util_pkg.llamada_url(p_servidor text, p_puerto numeric, p_url text, p_datos text,
  OUT p_resultado text, OUT p_tipo_contenido text)
LANGUAGE plpython3u AS $$
import urllib.request
with urllib.request.urlopen('http://%s:%d%s' % (p_servidor, int(p_puerto), p_url), timeout=60) as respuesta:
    return respuesta.read().decode('latin-1'), respuesta.headers.get_content_type()
$$;
