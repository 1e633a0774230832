-- Stand-in for the ERP schema's tables, with seed data: only what the packages use.
DROP SCHEMA IF EXISTS erp CASCADE;
CREATE SCHEMA erp;

-- Medios de envío.
CREATE TABLE erp.ggmenvio (
  ggmenvio_cod varchar(4) PRIMARY KEY,
  descrip      text NOT NULL
);
INSERT INTO erp.ggmenvio VALUES
  ('AGE', 'Agencia de transporte'),
  ('PROP', 'Medios propios'),
  ('MENS', 'Mensajería');

-- Clientes (V) y proveedores (C).
CREATE TABLE erp.ggclipr (
  empgrupo_cod text,
  tip_vc       text,
  ggclipr_cod  integer,
  nombre       text NOT NULL,
  PRIMARY KEY (empgrupo_cod, tip_vc, ggclipr_cod)
);
INSERT INTO erp.ggclipr VALUES
  ('G1', 'C', 100, 'Suministros Norte S.L.'),
  ('G1', 'C', 200, 'Conservas del Sur S.A.'),
  ('G1', 'V', 100, 'Cliente de venta');

-- Artículos con su primera y segunda unidad y su unidad de presentación.
CREATE TABLE erp.gaart (
  empgrupo_cod      text,
  gaart_cod         text,
  descrip           text NOT NULL,
  gaunitip_primera  text NOT NULL,
  gaunitip_segunda  text,
  gaunitip_pre      text,
  PRIMARY KEY (empgrupo_cod, gaart_cod)
);
INSERT INTO erp.gaart VALUES
  ('G1', 'TOR6', 'Tornillo M6', 'UD', 'CAJ', 'CAJ'),
  ('G1', 'ACE1', 'Aceite de oliva 1 l', 'L', 'CAJ', 'PAL'),
  ('G1', 'SAC25', 'Saco de cemento 25 kg', 'SAC', 'SAC', 'SAC');

-- Factor de cada unidad del artículo a su primera unidad (ACE1 no tiene factor para PAL).
CREATE TABLE erp.gaunifac (
  empgrupo_cod text, gaart_cod text, gaunitip_cod text,
  factor       numeric NOT NULL,
  PRIMARY KEY (empgrupo_cod, gaart_cod, gaunitip_cod)
);
INSERT INTO erp.gaunifac VALUES
  ('G1', 'TOR6', 'UD', 1), ('G1', 'TOR6', 'CAJ', 12),
  ('G1', 'ACE1', 'L', 1), ('G1', 'ACE1', 'CAJ', 6),
  ('G1', 'SAC25', 'SAC', 1);

-- Tipos de albarán con su último número, y tipos de pedido con el tipo de albarán en que se entregan.
CREATE TABLE erp.ggalbtip (
  empgrupo_cod text, emp_cod text, tip_vc text, ggalbtip_cod text,
  ultimo_n_albaran integer NOT NULL,
  PRIMARY KEY (empgrupo_cod, emp_cod, tip_vc, ggalbtip_cod)
);
INSERT INTO erp.ggalbtip VALUES ('G1', 'E1', 'C', 'AC', 1000), ('G1', 'E1', 'C', 'AI', 5000);

CREATE TABLE erp.ggpedtip (
  empgrupo_cod text, emp_cod text, tip_vc text, ggpedtip_cod text,
  ggalbtip_cod text,
  PRIMARY KEY (empgrupo_cod, emp_cod, tip_vc, ggpedtip_cod)
);
INSERT INTO erp.ggpedtip VALUES ('G1', 'E1', 'C', 'PC', 'AC'), ('G1', 'E1', 'C', 'PI', 'AI');

-- Pedidos (estado A abierto, C cerrado) y sus líneas con la cantidad pedida y la entregada.
CREATE TABLE erp.ggped (
  id           bigserial UNIQUE,
  empgrupo_cod text, emp_cod text, tip_vc text, ggpedtip_cod text, n_pedido integer,
  ggclipr_cod  integer NOT NULL,
  estado       text NOT NULL DEFAULT 'A',
  PRIMARY KEY (empgrupo_cod, emp_cod, tip_vc, ggpedtip_cod, n_pedido)
);
INSERT INTO erp.ggped (empgrupo_cod, emp_cod, tip_vc, ggpedtip_cod, n_pedido, ggclipr_cod, estado) VALUES
  ('G1', 'E1', 'C', 'PC', 1, 100, 'A'),
  ('G1', 'E1', 'C', 'PC', 2, 100, 'A'),
  ('G1', 'E1', 'C', 'PI', 1, 100, 'A'),
  ('G1', 'E1', 'C', 'PC', 3, 200, 'A'),
  ('G1', 'E1', 'C', 'PC', 4, 100, 'C');

CREATE TABLE erp.ggpedlin (
  empgrupo_cod text, emp_cod text, tip_vc text, ggpedtip_cod text, n_pedido integer, n_lin integer,
  gaart_cod    text NOT NULL,
  gaalmnom_cod text NOT NULL,
  c_pedida     numeric NOT NULL,
  c_entregada  numeric NOT NULL DEFAULT 0,
  PRIMARY KEY (empgrupo_cod, emp_cod, tip_vc, ggpedtip_cod, n_pedido, n_lin)
);
INSERT INTO erp.ggpedlin VALUES
  ('G1', 'E1', 'C', 'PC', 1, 1, 'TOR6', 'A1', 10, 0),
  ('G1', 'E1', 'C', 'PC', 1, 2, 'ACE1', 'A1', 24, 4),
  ('G1', 'E1', 'C', 'PC', 2, 1, 'SAC25', 'A2', 5, 0),
  ('G1', 'E1', 'C', 'PI', 1, 1, 'TOR6', 'A1', 6, 0),
  ('G1', 'E1', 'C', 'PI', 1, 2, 'ACE1', 'A1', 12, 0),
  ('G1', 'E1', 'C', 'PI', 1, 3, 'SAC25', 'A2', 3, 3),
  ('G1', 'E1', 'C', 'PC', 3, 1, 'SAC25', 'A2', 8, 1),
  ('G1', 'E1', 'C', 'PC', 4, 1, 'TOR6', 'A1', 2, 0);

-- Albaranes (estado A abierto, C cerrado, con sus totales), sus líneas y los lotes de cada línea.
CREATE TABLE erp.ggalb (
  id           bigserial UNIQUE,
  empgrupo_cod text, emp_cod text, tip_vc text, ggalbtip_cod text, n_albaran integer,
  ggclipr_cod  integer NOT NULL,
  f_albaran    date NOT NULL DEFAULT current_date,
  estado       text NOT NULL DEFAULT 'A',
  n_lineas     integer,
  c_total      numeric,
  PRIMARY KEY (empgrupo_cod, emp_cod, tip_vc, ggalbtip_cod, n_albaran)
);

CREATE TABLE erp.ggalblin (
  id           bigserial PRIMARY KEY,
  ggalb_id     bigint NOT NULL REFERENCES erp.ggalb (id),
  ggpedtip_cod text NOT NULL, n_pedido integer NOT NULL, n_lin integer NOT NULL,
  gaart_cod    text NOT NULL,
  gaalmnom_cod text NOT NULL,
  c_unid1      numeric NOT NULL,
  precio       numeric,
  terminada    boolean NOT NULL DEFAULT false
);

CREATE TABLE erp.ggalblote (
  id          bigserial PRIMARY KEY,
  ggalblin_id bigint NOT NULL REFERENCES erp.ggalblin (id),
  gaubic_cod  text NOT NULL,
  lote        text NOT NULL,
  c_unid1     numeric NOT NULL
);

-- Listas de parámetros (LISPARAM_PKG).
CREATE SEQUENCE erp.lisparam_id;
CREATE TABLE erp.lisparam (
  id        numeric,
  nombre    text,
  valor_car text,
  valor_num numeric,
  PRIMARY KEY (id, nombre)
);

-- Parámetros del ERP: la impresión va al servidor de informes de esta máquina.
CREATE TABLE erp.param (
  nombre text PRIMARY KEY,
  valor  text
);
INSERT INTO erp.param VALUES
  ('PDA_IMPR_SERVIDOR_DALRAZO', '127.0.0.1'),
  ('PDA_IMPR_PUERTO', '58890'),
  ('PDA_IMPR_SERVIDOR_REPORTS', 'rep_dalrazo');

-- Plantillas de los documentos por empresa, documento, tipo, opción y compra/venta (tip_vc
-- vacío: cualquiera). Los pedidos PI tienen la plantilla en blanco.
CREATE TABLE erp.ggautdoc (
  empgrupo_cod text, emp_cod text, documento text, tipo text, opcion text, tip_vc text,
  plantilla    text NOT NULL
);
INSERT INTO erp.ggautdoc VALUES
  ('G1', 'E1', 'ALBARANES', 'AC', 'RF', NULL, 'ALBCOMPRA.rdf'),
  ('G1', 'E1', 'ALBETIQ', 'CAC', 'RF', NULL, 'ETIQCOMPRA.rdf'),
  ('G1', 'E1', 'FACTURAS', 'FV', 'RF', 'V', 'FACVENTA.rdf'),
  ('G1', 'E1', 'FACTURAS', 'FV', 'RF', 'C', 'FACCOMPRA.rdf'),
  ('G1', 'E1', 'OFERTAS', 'OF', 'RF', 'V', 'OFERTA.rdf'),
  ('G1', 'E1', 'OFERTAS', 'OF', 'RF', 'C', 'OFECOMPRA.rdf'),
  ('G1', 'E1', 'PEDIDOS', 'PC', 'RF', NULL, 'PEDCOMPRA.rdf'),
  ('G1', 'E1', 'PEDIDOS', 'PI', 'RF', NULL, '');
