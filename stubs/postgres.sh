#!/usr/bin/env bash
# Stand-in server for SQL Server: starts a local PostgreSQL on 127.0.0.1:55432 (trust auth),
# installs the sys.table_types / sys.columns / sys.schemas views that the data class reads, and
# creates the database "forms". Does nothing when the server is already up; one that does
# not answer on the port is stopped first.
set -euo pipefail
PORT=55432
DATA=${FORMS_PG_DATA:-/tmp/forms-pgdata}
psql_() { psql -h 127.0.0.1 -p $PORT -U postgres -v ON_ERROR_STOP=1 -q "$@"; }

if pg_isready -h 127.0.0.1 -p $PORT -q 2>/dev/null; then exit 0; fi

if ! ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1; then
   export DEBIAN_FRONTEND=noninteractive
   apt-get update -q && apt-get install -y -q postgresql >/dev/null
fi
BIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)

if [ ! -f "$DATA/PG_VERSION" ]; then
   mkdir -p "$DATA" && chown postgres "$DATA"
   su postgres -c "$BIN/initdb -D '$DATA' -U postgres -A trust" >/dev/null
fi
chown postgres "$DATA"
if [ -f "$DATA/postmaster.pid" ]; then   # a server left by an earlier run that does not answer here
   su postgres -c "$BIN/pg_ctl -D '$DATA' -m immediate stop" >/dev/null 2>&1 || true
fi
su postgres -c "$BIN/pg_ctl -D '$DATA' -l '$DATA/server.log' -w -o \"-p $PORT -h 127.0.0.1 -k /tmp\" start" >/dev/null

SYS_VIEWS="SET client_min_messages = warning;
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.schemas AS SELECT oid::bigint AS schema_id, nspname::text AS name FROM pg_namespace;
CREATE OR REPLACE VIEW sys.table_types AS
   SELECT t.typname::text AS name, t.typnamespace::bigint AS schema_id, t.typrelid::bigint AS type_table_object_id
   FROM pg_type t JOIN pg_class c ON c.oid = t.typrelid WHERE t.typtype = 'c' AND c.relkind = 'c';
CREATE OR REPLACE VIEW sys.columns AS
   SELECT attrelid::bigint AS object_id, attname::text AS name, attnum::int AS column_id
   FROM pg_attribute WHERE attnum > 0 AND NOT attisdropped;"
psql_ -d template1 -c "$SYS_VIEWS"
if ! psql_ -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'forms'" | grep -q 1; then
   psql_ -d postgres -c "CREATE DATABASE forms"
fi
psql_ -d forms -c "$SYS_VIEWS"
