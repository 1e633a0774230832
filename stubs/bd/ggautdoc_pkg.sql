-- Stand-in for the ERP package GGAUTDOC_PKG: the report template of each document.
DROP SCHEMA IF EXISTS ggautdoc_pkg CASCADE;
CREATE SCHEMA ggautdoc_pkg;

-- Plantilla del documento para la empresa, el tipo, la opción y, si se da, compra o venta; error
-- si ninguna encaja.
CREATE FUNCTION ggautdoc_pkg.dame_plantilla(p_empgrupo_cod text, p_emp_cod text, p_documento text, p_tipo text, p_opcion text,
  p_tip_vc text, p_ggclipr_cod text, p_idioma text) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE v_plantilla text;
BEGIN
  SELECT plantilla INTO v_plantilla FROM erp.ggautdoc
  WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND documento = p_documento AND tipo = p_tipo AND opcion = p_opcion
    AND (tip_vc IS NULL OR p_tip_vc IS NULL OR tip_vc = p_tip_vc)
  ORDER BY tip_vc NULLS LAST LIMIT 1;
  IF NOT FOUND THEN
    RAISE EXCEPTION 'No hay plantilla de % de tipo % para la opción % en la empresa %/%', p_documento, p_tipo, p_opcion, p_empgrupo_cod, p_emp_cod;
  END IF;
  RETURN v_plantilla;
END $$;

CREATE FUNCTION ggautdoc_pkg.plantilla(p_empgrupo_cod text, p_emp_cod text, p_documento text, p_tipo text, p_opcion text, p_ggclipr_cod text) RETURNS text
LANGUAGE sql AS $$
  SELECT ggautdoc_pkg.dame_plantilla(p_empgrupo_cod, p_emp_cod, p_documento, p_tipo, p_opcion, NULL, p_ggclipr_cod, NULL)
$$;
