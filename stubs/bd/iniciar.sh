#!/usr/bin/env bash
# Stand-in for the ERP's Oracle database: a PostgreSQL server on 127.0.0.1 where each ERP
# package is a schema of functions over the small tables of erp.sql. It runs as a non-root
# user (postgres when started as root), reuses a server that is already running, and loads
# the schema files again on every run, so the seed data starts afresh.
# Settings: BD_PUERTO (55432), BD_DATOS (/tmp/dalrazo-bd); role and database "dalrazo",
# password "dalrazo".
set -euo pipefail
aqui=$(cd "$(dirname "$0")" && pwd)
puerto=${BD_PUERTO:-55432}
datos=${BD_DATOS:-/tmp/dalrazo-bd}
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)

if [ "$(id -u)" = 0 ]; then
  como() { runuser -u postgres -- "$@"; }
  mkdir -p "$datos" && chown postgres "$datos"
else
  como() { "$@"; }
  mkdir -p "$datos"
fi

if [ ! -f "$datos/PG_VERSION" ]; then
  como "$bin/initdb" -D "$datos" -U postgres --auth-local=trust --auth-host=scram-sha-256 >/dev/null
fi
if ! como "$bin/pg_ctl" -D "$datos" status >/dev/null 2>&1; then
  como "$bin/pg_ctl" -D "$datos" -l "$datos/servidor.log" -w \
    -o "-p $puerto -k $datos -c listen_addresses=127.0.0.1" start >/dev/null
fi

psql_() { PGOPTIONS="-c client_min_messages=warning" como "$bin/psql" -q -X -h "$datos" -p "$puerto" -U postgres -v ON_ERROR_STOP=1 "$@"; }
psql_ -d postgres <<'SQL'
SELECT 'CREATE ROLE dalrazo LOGIN' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'dalrazo') \gexec
ALTER ROLE dalrazo PASSWORD 'dalrazo';
SELECT 'CREATE DATABASE dalrazo OWNER dalrazo' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'dalrazo') \gexec
SQL
for f in "$aqui"/erp.sql "$aqui"/*_pkg.sql "$aqui"/global.sql; do
  [ -f "$f" ] && psql_ -d dalrazo -f "$f" >/dev/null
done
psql_ -d dalrazo >/dev/null <<'SQL'
DO $$
DECLARE v_esquema name;
BEGIN
  FOR v_esquema IN SELECT nspname FROM pg_namespace WHERE nspname = 'erp' OR nspname = 'global' OR nspname LIKE '%\_pkg' LOOP
    EXECUTE format('GRANT USAGE ON SCHEMA %I TO dalrazo', v_esquema);
    EXECUTE format('GRANT ALL ON ALL TABLES IN SCHEMA %I TO dalrazo', v_esquema);
    EXECUTE format('GRANT ALL ON ALL SEQUENCES IN SCHEMA %I TO dalrazo', v_esquema);
  END LOOP;
END $$;
SQL
echo "Base de datos: dalrazo/dalrazo@127.0.0.1:$puerto/dalrazo"
