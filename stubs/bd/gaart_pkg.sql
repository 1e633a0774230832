-- Stand-in for the ERP package GAART_PKG: articles.
DROP SCHEMA IF EXISTS gaart_pkg CASCADE;
CREATE SCHEMA gaart_pkg;

-- Primera y segunda unidad del artículo.
CREATE FUNCTION gaart_pkg.dame_unidades_articulo(p_empgrupo_cod text, p_gaart_cod text, OUT p_gaunitip_primera text, OUT p_gaunitip_segunda text)
LANGUAGE sql AS $$
  SELECT gaunitip_primera, gaunitip_segunda FROM erp.gaart WHERE empgrupo_cod = p_empgrupo_cod AND gaart_cod = p_gaart_cod
$$;
