-- Stand-in for the ERP package PARAM_PKG: the ERP's parameters.
DROP SCHEMA IF EXISTS param_pkg CASCADE;
CREATE SCHEMA param_pkg;

-- Valor del parámetro; null si no existe.
CREATE FUNCTION param_pkg.dame_param(p_param text) RETURNS text LANGUAGE sql AS $$
  SELECT valor FROM erp.param WHERE nombre = p_param
$$;
