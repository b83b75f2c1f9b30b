#!/usr/bin/env bash
# Starts the local PostgreSQL (Debian's cluster, on 127.0.0.1) when it is down, makes the product's role and database
# when they are missing, drops what the role owns and loads every .sql file of this folder again.
# Connection: PGHOST/PGPORT/PGDATABASE/PGUSER/PGPASSWORD, by default 127.0.0.1:5432, database and role "workflow".
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
db=${PGDATABASE:-workflow} user=${PGUSER:-workflow} password=${PGPASSWORD:-workflow}

cluster=$(pg_lsclusters -h | head -n 1)
if [ -z "$cluster" ]; then pg_createcluster 15 main >/dev/null; cluster=$(pg_lsclusters -h | head -n 1); fi
set -- $cluster
port=${PGPORT:-$3}
[ "$4" = online ] || pg_ctlcluster "$1" "$2" start

admin() { runuser -u postgres -- env -u PGHOST -u PGPASSWORD psql -U postgres -d postgres -p "$port" -XqAt -v ON_ERROR_STOP=1 "$@"; }
[ "$(admin -c "SELECT 1 FROM pg_roles WHERE rolname = '$user'")" = 1 ] || admin -c "CREATE ROLE $user LOGIN PASSWORD '$password'"
[ "$(admin -c "SELECT 1 FROM pg_database WHERE datname = '$db'")" = 1 ] || admin -c "CREATE DATABASE $db OWNER $user"

export PGHOST=${PGHOST:-127.0.0.1} PGPORT=$port PGDATABASE=$db PGUSER=$user PGPASSWORD=$password PGOPTIONS="-c client_min_messages=warning"
psql -Xq -v ON_ERROR_STOP=1 -c "DROP OWNED BY CURRENT_USER CASCADE"
for f in "$here"/*.sql; do
    psql -Xq -v ON_ERROR_STOP=1 -f "$f"
done
echo "database $db loaded on $PGHOST:$PGPORT"
