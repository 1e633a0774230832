-- Stand-in for the ERP package GGMENVIO_PKG.
DROP SCHEMA IF EXISTS ggmenvio_pkg CASCADE;
CREATE SCHEMA ggmenvio_pkg;

-- Descripción del medio de envío; como SELECT INTO en PL/SQL, un código que no existe es un error.
CREATE FUNCTION ggmenvio_pkg.descrip(p_ggmenvio_cod text) RETURNS text LANGUAGE plpgsql AS $$
DECLARE v_descrip text;
BEGIN
  SELECT descrip INTO STRICT v_descrip FROM erp.ggmenvio WHERE ggmenvio_cod = p_ggmenvio_cod;
  RETURN v_descrip;
END $$;
