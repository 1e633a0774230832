-- Stand-in for the ERP package GLOBAL.
DROP SCHEMA IF EXISTS global CASCADE;
CREATE SCHEMA global;

-- Convierte la cantidad del artículo de una unidad a otra por los factores de las unidades a la
-- primera; error si el artículo no tiene factor para alguna de las dos. Los factores no tienen
-- fechas, así que p_fecha no cambia el resultado.
CREATE FUNCTION global.gaunitip_c_conver_gaart(p_empgrupo_cod text, p_gaart_cod text, p_fecha timestamp,
  p_gaunitip_ori text, p_gaunitip_int text, p_gaunitip_des text, p_cantidad numeric) RETURNS numeric
LANGUAGE plpgsql AS $$
DECLARE
  v_factor_ori numeric;
  v_factor_des numeric;
BEGIN
  SELECT factor INTO v_factor_ori FROM erp.gaunifac WHERE empgrupo_cod = p_empgrupo_cod AND gaart_cod = p_gaart_cod AND gaunitip_cod = p_gaunitip_ori;
  SELECT factor INTO v_factor_des FROM erp.gaunifac WHERE empgrupo_cod = p_empgrupo_cod AND gaart_cod = p_gaart_cod AND gaunitip_cod = p_gaunitip_des;
  IF v_factor_ori IS NULL OR v_factor_des IS NULL THEN
    RAISE EXCEPTION 'El artículo % no tiene factor de conversión para la unidad %', p_gaart_cod, CASE WHEN v_factor_ori IS NULL THEN p_gaunitip_ori ELSE p_gaunitip_des END;
  END IF;
  RETURN p_cantidad * v_factor_ori / v_factor_des;
END $$;
