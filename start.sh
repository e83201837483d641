#!/bin/bash
# Serves the site on 127.0.0.1:$PORT (default 8080) from the folder $SITE (default src/):
# fastcgi-mono-server4 behind nginx, in the foreground until Ctrl-C or SIGTERM.
set -e
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
SITE=$(cd "${SITE:-$here/src}" && pwd)
db="$SITE/App_Data/aspnetdb.sqlite"
[ -f "$db" ] || sqlite3 "$db" < "$SITE/App_Data/schema.sql"
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
sed -e "s|@PORT@|$PORT|g; s|@SITE@|$SITE|g; s|@RUN@|$run|g" "$here/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$SITE" /socket=unix /filename="$run/fastcgi.sock" &
nginx -e "$run/error.log" -c "$run/nginx.conf" &
echo "Serving $SITE at http://127.0.0.1:$PORT/Login.aspx"
wait -n
