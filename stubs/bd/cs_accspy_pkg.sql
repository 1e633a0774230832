-- Stand-in for the ERP package CS_ACCSPY_PKG: a supplier's pending purchase lines and their
-- delivery into delivery notes. The procedures answer through p_tipo_mensaje (OK, ERROR or
-- NO_ENTREGADO) and p_mensaje; row ids are the tables' ids as text.
DROP SCHEMA IF EXISTS cs_accspy_pkg CASCADE;
CREATE SCHEMA cs_accspy_pkg;

-- Líneas de pedidos abiertos del proveedor con cantidad pendiente (pedida - entregada > 0).
CREATE FUNCTION cs_accspy_pkg.dame_lineas_pdtes_ggclipr(p_empgrupo_cod text, p_emp_cod text, p_tip_vc text, p_ggclipr_cod numeric)
RETURNS TABLE (ggpedtip_cod text, n_pedido integer, n_lin integer, gaart_cod text, gaart_descrip text, gaalmnom_cod text, c_pendiente numeric)
LANGUAGE sql AS $$
  SELECT l.ggpedtip_cod, l.n_pedido, l.n_lin, l.gaart_cod, a.descrip, l.gaalmnom_cod, l.c_pedida - l.c_entregada
  FROM erp.ggped p
  JOIN erp.ggpedlin l USING (empgrupo_cod, emp_cod, tip_vc, ggpedtip_cod, n_pedido)
  LEFT JOIN erp.gaart a ON a.empgrupo_cod = l.empgrupo_cod AND a.gaart_cod = l.gaart_cod
  WHERE p.empgrupo_cod = p_empgrupo_cod AND p.emp_cod = p_emp_cod AND p.tip_vc = p_tip_vc
    AND p.ggclipr_cod = p_ggclipr_cod AND p.estado = 'A' AND l.c_pedida - l.c_entregada > 0
  ORDER BY l.ggpedtip_cod, l.n_pedido, l.n_lin
$$;

-- Da el albarán en el que se entrega el pedido. La lista de parámetros trae el albarán en curso
-- (P_GGALBTIP_COD, P_N_ALBARAN): sin él se abre uno nuevo del tipo de albarán del tipo de pedido;
-- del mismo tipo, se sigue en él; de otro tipo, NO_ENTREGADO y el albarán en curso no cambia. Un
-- tipo de pedido sin tipo de albarán es siempre NO_ENTREGADO.
CREATE FUNCTION cs_accspy_pkg.inicia_entrega(p_empgrupo_cod text, p_emp_cod text, p_tip_vc text, p_ggpedtip_cod text, p_n_pedido numeric,
  p_accion text, p_id_lisparam numeric,
  OUT p_tipo_mensaje text, OUT p_mensaje text, OUT p_rowid text, OUT p_ggalbtip_cod text, OUT p_n_albaran numeric)
LANGUAGE plpgsql AS $$
DECLARE
  v_pedido erp.ggped;
  v_ggalbtip_cod text;
  v_ggalbtip_cod_ant text;
  v_n_albaran_ant numeric;
BEGIN
  SELECT * INTO v_pedido FROM erp.ggped
  WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND tip_vc = p_tip_vc
    AND ggpedtip_cod = p_ggpedtip_cod AND n_pedido = p_n_pedido AND estado = 'A';
  IF NOT FOUND THEN
    p_tipo_mensaje := 'ERROR';
    p_mensaje := format('El pedido %s/%s no es un pedido de compra abierto de la empresa %s', p_ggpedtip_cod, p_n_pedido, p_emp_cod);
    RETURN;
  END IF;
  p_rowid := v_pedido.id::text;
  SELECT t.ggalbtip_cod INTO v_ggalbtip_cod FROM erp.ggpedtip t
  WHERE t.empgrupo_cod = p_empgrupo_cod AND t.emp_cod = p_emp_cod AND t.tip_vc = p_tip_vc AND t.ggpedtip_cod = p_ggpedtip_cod;
  IF v_ggalbtip_cod IS NULL THEN
    p_tipo_mensaje := 'NO_ENTREGADO';
    p_mensaje := format('El tipo de pedido %s no tiene tipo de albarán', p_ggpedtip_cod);
    RETURN;
  END IF;
  SELECT valor_car INTO v_ggalbtip_cod_ant FROM erp.lisparam WHERE id = p_id_lisparam AND nombre = 'P_GGALBTIP_COD';
  SELECT valor_num INTO v_n_albaran_ant FROM erp.lisparam WHERE id = p_id_lisparam AND nombre = 'P_N_ALBARAN';

  IF v_ggalbtip_cod_ant IS NULL OR v_n_albaran_ant IS NULL THEN
    UPDATE erp.ggalbtip SET ultimo_n_albaran = ultimo_n_albaran + 1
    WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND tip_vc = p_tip_vc AND ggalbtip_cod = v_ggalbtip_cod
    RETURNING ultimo_n_albaran INTO p_n_albaran;
    INSERT INTO erp.ggalb (empgrupo_cod, emp_cod, tip_vc, ggalbtip_cod, n_albaran, ggclipr_cod)
    VALUES (p_empgrupo_cod, p_emp_cod, p_tip_vc, v_ggalbtip_cod, p_n_albaran, v_pedido.ggclipr_cod);
    p_ggalbtip_cod := v_ggalbtip_cod;
  ELSE
    p_ggalbtip_cod := v_ggalbtip_cod_ant;
    p_n_albaran := v_n_albaran_ant;
    IF v_ggalbtip_cod_ant <> v_ggalbtip_cod THEN
      p_tipo_mensaje := 'NO_ENTREGADO';
      p_mensaje := format('El pedido %s/%s se entrega en un albarán de tipo %s', p_ggpedtip_cod, p_n_pedido, v_ggalbtip_cod);
      RETURN;
    END IF;
    UPDATE erp.ggalb SET estado = 'A'
    WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND tip_vc = p_tip_vc AND ggalbtip_cod = p_ggalbtip_cod AND n_albaran = p_n_albaran;
  END IF;
  p_tipo_mensaje := 'OK';
END $$;

-- Añade la línea del pedido al albarán; ERROR si la cantidad pasa de lo pendiente.
CREATE FUNCTION cs_accspy_pkg.entrega_linea(p_empgrupo_cod text, p_emp_cod text, p_tip_vc text, p_ggpedtip_cod text, p_n_pedido numeric, p_n_lin numeric,
  p_ggalbtip_cod text, p_n_albaran numeric, p_c_unid1 numeric, p_c_unid2 numeric, p_precio numeric, p_observaciones text,
  OUT p_tipo_mensaje text, OUT p_mensaje text, OUT p_rowid text, OUT p_rowid_linea text)
LANGUAGE plpgsql AS $$
DECLARE
  v_linea erp.ggpedlin;
  v_ggalb_id bigint;
BEGIN
  SELECT * INTO v_linea FROM erp.ggpedlin
  WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND tip_vc = p_tip_vc
    AND ggpedtip_cod = p_ggpedtip_cod AND n_pedido = p_n_pedido AND n_lin = p_n_lin;
  SELECT id INTO v_ggalb_id FROM erp.ggalb
  WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND tip_vc = p_tip_vc AND ggalbtip_cod = p_ggalbtip_cod AND n_albaran = p_n_albaran;
  IF v_linea.n_lin IS NULL OR v_ggalb_id IS NULL THEN
    p_tipo_mensaje := 'ERROR';
    p_mensaje := format('No existe la línea %s/%s/%s o el albarán %s/%s', p_ggpedtip_cod, p_n_pedido, p_n_lin, p_ggalbtip_cod, p_n_albaran);
    RETURN;
  END IF;
  IF p_c_unid1 > v_linea.c_pedida - v_linea.c_entregada THEN
    p_tipo_mensaje := 'ERROR';
    p_mensaje := format('La cantidad %s de la línea %s/%s/%s es mayor que la pendiente %s', p_c_unid1, p_ggpedtip_cod, p_n_pedido, p_n_lin, v_linea.c_pedida - v_linea.c_entregada);
    RETURN;
  END IF;
  INSERT INTO erp.ggalblin (ggalb_id, ggpedtip_cod, n_pedido, n_lin, gaart_cod, gaalmnom_cod, c_unid1, precio)
  VALUES (v_ggalb_id, p_ggpedtip_cod, p_n_pedido, p_n_lin, v_linea.gaart_cod, v_linea.gaalmnom_cod, p_c_unid1, p_precio)
  RETURNING id::text INTO p_rowid_linea;
  p_rowid := v_ggalb_id::text;
  p_tipo_mensaje := 'OK';
END $$;

-- Anota ubicación, lote y cantidad bajo la línea del albarán.
CREATE FUNCTION cs_accspy_pkg.entrega_lote(p_empgrupo_cod text, p_emp_cod text, p_tip_vc text, p_ggpedtip_cod text, p_n_pedido numeric, p_n_lin numeric,
  p_ggalbtip_cod text, p_n_albaran numeric, p_rowid_linea text, p_gaart_cod text, p_gaalmnom_cod text, p_gaubic_cod text, p_lote text,
  p_c_unid1 numeric, p_c_unid2 numeric, p_f_caducidad timestamp, p_n_serie text,
  OUT p_tipo_mensaje text, OUT p_mensaje text, OUT p_rowid text)
LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT FROM erp.ggalblin WHERE id = p_rowid_linea::bigint) THEN
    p_tipo_mensaje := 'ERROR';
    p_mensaje := format('No existe la línea de albarán %s', p_rowid_linea);
    RETURN;
  END IF;
  INSERT INTO erp.ggalblote (ggalblin_id, gaubic_cod, lote, c_unid1)
  VALUES (p_rowid_linea::bigint, p_gaubic_cod, p_lote, p_c_unid1)
  RETURNING id::text INTO p_rowid;
  p_tipo_mensaje := 'OK';
END $$;

-- Pasa la cantidad de la línea del albarán a entregada en la línea del pedido; ERROR si tiene
-- lotes que no suman su cantidad.
CREATE FUNCTION cs_accspy_pkg.termina_entrega_linea(p_empgrupo_cod text, p_emp_cod text, p_tip_vc text, p_ggpedtip_cod text, p_n_pedido numeric, p_n_lin numeric,
  p_ggalbtip_cod text, p_n_albaran numeric, p_rowid_linea text, p_c_unid2 numeric, p_observaciones text,
  OUT p_tipo_mensaje text, OUT p_mensaje text)
LANGUAGE plpgsql AS $$
DECLARE
  v_linea erp.ggalblin;
  v_lotes numeric;
BEGIN
  SELECT * INTO v_linea FROM erp.ggalblin WHERE id = p_rowid_linea::bigint;
  SELECT sum(c_unid1) INTO v_lotes FROM erp.ggalblote WHERE ggalblin_id = v_linea.id;
  IF v_lotes <> v_linea.c_unid1 THEN
    p_tipo_mensaje := 'ERROR';
    p_mensaje := format('Los lotes de la línea %s/%s/%s suman %s y la línea %s', p_ggpedtip_cod, p_n_pedido, p_n_lin, v_lotes, v_linea.c_unid1);
    RETURN;
  END IF;
  UPDATE erp.ggpedlin SET c_entregada = c_entregada + v_linea.c_unid1
  WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND tip_vc = p_tip_vc
    AND ggpedtip_cod = p_ggpedtip_cod AND n_pedido = p_n_pedido AND n_lin = p_n_lin;
  UPDATE erp.ggalblin SET terminada = true WHERE id = v_linea.id;
  p_tipo_mensaje := 'OK';
END $$;

-- Cierra el albarán con su número de líneas y su cantidad total.
CREATE FUNCTION cs_accspy_pkg.termina_entrega(p_empgrupo_cod text, p_emp_cod text, p_tip_vc text, p_ggalbtip_cod text, p_n_albaran numeric,
  p_ggmenvio_cod text, p_n_bultos numeric, p_peso numeric, p_matricula text, p_su_albaran text, p_f_albaran timestamp, p_observaciones text,
  OUT p_tipo_mensaje text, OUT p_mensaje text)
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE erp.ggalb a SET estado = 'C',
    n_lineas = (SELECT count(*) FROM erp.ggalblin l WHERE l.ggalb_id = a.id),
    c_total = (SELECT coalesce(sum(c_unid1), 0) FROM erp.ggalblin l WHERE l.ggalb_id = a.id)
  WHERE empgrupo_cod = p_empgrupo_cod AND emp_cod = p_emp_cod AND tip_vc = p_tip_vc AND ggalbtip_cod = p_ggalbtip_cod AND n_albaran = p_n_albaran;
  IF NOT FOUND THEN
    p_tipo_mensaje := 'ERROR';
    p_mensaje := format('No existe el albarán %s/%s', p_ggalbtip_cod, p_n_albaran);
    RETURN;
  END IF;
  p_tipo_mensaje := 'OK';
END $$;

-- Unidades del artículo para su visualización: primera y segunda unidad, unidad de presentación,
-- la primera unidad, la segunda, y la unidad visual de presentación (la de presentación, o la
-- segunda si no tiene).
CREATE FUNCTION cs_accspy_pkg.dame_articulo_presen(p_empgrupo_cod text, p_gaart_cod text,
  OUT p_gaunidit1 text, OUT p_gaunidit2 text, OUT p_gaunitip_pre text, OUT p_gaunitip_uni1 text,
  OUT p_gaunitip_segunda_visual text, OUT p_gaunitip_primera_visual text)
LANGUAGE sql AS $$
  SELECT gaunitip_primera, gaunitip_segunda, gaunitip_pre, gaunitip_primera, gaunitip_segunda, coalesce(gaunitip_pre, gaunitip_segunda)
  FROM erp.gaart WHERE empgrupo_cod = p_empgrupo_cod AND gaart_cod = p_gaart_cod
$$;
