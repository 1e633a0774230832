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
