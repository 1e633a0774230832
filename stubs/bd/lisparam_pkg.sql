-- Stand-in for the ERP package LISPARAM_PKG: lists of named values passed to other packages.
DROP SCHEMA IF EXISTS lisparam_pkg CASCADE;
CREATE SCHEMA lisparam_pkg;

CREATE FUNCTION lisparam_pkg.crea() RETURNS numeric LANGUAGE sql AS $$ SELECT nextval('erp.lisparam_id')::numeric $$;

CREATE FUNCTION lisparam_pkg.pon_car(p_id_lisparam numeric, p_nombre text, p_valor text) RETURNS void LANGUAGE sql AS $$
  INSERT INTO erp.lisparam (id, nombre, valor_car) VALUES (p_id_lisparam, p_nombre, p_valor)
  ON CONFLICT (id, nombre) DO UPDATE SET valor_car = excluded.valor_car, valor_num = NULL
$$;

CREATE FUNCTION lisparam_pkg.pon_num(p_id_lisparam numeric, p_nombre text, p_valor numeric) RETURNS void LANGUAGE sql AS $$
  INSERT INTO erp.lisparam (id, nombre, valor_num) VALUES (p_id_lisparam, p_nombre, p_valor)
  ON CONFLICT (id, nombre) DO UPDATE SET valor_num = excluded.valor_num, valor_car = NULL
$$;

CREATE FUNCTION lisparam_pkg.borra(p_id_lisparam numeric) RETURNS void LANGUAGE sql AS $$
  DELETE FROM erp.lisparam WHERE id = p_id_lisparam
$$;
