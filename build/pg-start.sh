#!/usr/bin/env bash
# Startet einen eigenen PostgreSQL-Server (mit PostGIS, falls installiert) auf 127.0.0.1:${PGPORT:-55432}
# für die Tests und die Ersatz-Oracle-Verbindung; Benutzer postgres ohne Kennwort (trust, nur lokal).
set -eu
port=${PGPORT:-55432}
dir=${PGDATA_SYNEVO:-/tmp/synevo-pg}
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
if pg_isready -h 127.0.0.1 -p "$port" -q 2>/dev/null; then exit 0; fi
if [ ! -s "$dir/PG_VERSION" ]; then
  mkdir -p "$dir"; chown postgres "$dir"
  su postgres -c "$bin/initdb -D $dir -U postgres -A trust -E UTF8 --locale=C.UTF-8" >/dev/null
fi
su postgres -c "$bin/pg_ctl -D $dir -o '-p $port -k /tmp -c listen_addresses=127.0.0.1' -l $dir/server.log -w start" >/dev/null
