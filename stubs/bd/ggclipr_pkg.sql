-- Stand-in for the ERP package GGCLIPR_PKG: customers (V) and suppliers (C).
DROP SCHEMA IF EXISTS ggclipr_pkg CASCADE;
CREATE SCHEMA ggclipr_pkg;

-- Nombre del cliente o proveedor; null si no existe.
CREATE FUNCTION ggclipr_pkg.dame_nombre_cliente(p_empgrupo_cod text, p_tip_vc text, p_ggclipr_cod numeric) RETURNS text LANGUAGE sql AS $$
  SELECT nombre FROM erp.ggclipr WHERE empgrupo_cod = p_empgrupo_cod AND tip_vc = p_tip_vc AND ggclipr_cod = p_ggclipr_cod
$$;
