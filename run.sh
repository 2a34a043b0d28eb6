#!/usr/bin/env bash
# ./run.sh start: installs what is missing, starts MariaDB, creates the shop database from db/ when
# it is missing, builds the page and serves src/ with mono-fastcgi-server4 behind nginx on
# 127.0.0.1:$PORT. ./run.sh test: the same with the database reloaded, then the tests.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
RUN_DIR=/tmp/stock-count-report-$PORT

missing=()
for package in mono-devel mono-fastcgi-server4 nginx-light mariadb-server; do
	dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends "${missing[@]}"
fi

service mariadb start
if [ "${1:-}" = test ] || ! mariadb -e 'USE pos' 2>/dev/null; then
	mariadb -e "DROP DATABASE IF EXISTS pos; CREATE DATABASE pos CHARACTER SET utf8mb4;
		CREATE USER IF NOT EXISTS 'pos'@'localhost' IDENTIFIED BY 'pos'; GRANT SELECT ON pos.* TO 'pos'@'localhost';"
	mariadb pos < db/schema.sql
	mariadb pos < db/sample.sql
fi

dotnet build src/StockCountReport.csproj

# The fastcgi server does not reload bin/ after a build, so both servers restart here.
mkdir -p "$RUN_DIR"
for pid_file in "$RUN_DIR"/*.pid; do
	[ -f "$pid_file" ] && kill "$(cat "$pid_file")" 2>/dev/null && sleep 1
done
nohup fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" \
	>"$RUN_DIR/fastcgi.log" 2>&1 </dev/null &
echo $! >"$RUN_DIR/fastcgi.pid"
cat >"$RUN_DIR/nginx.conf" <<CONF
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/error.log;
events {}
http {
	access_log off;
	server {
		listen 127.0.0.1:$PORT;
		root $PWD/src;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
		}
	}
}
CONF
nginx -c "$RUN_DIR/nginx.conf"

page="http://127.0.0.1:$PORT/Daily_Weekly_Monthly_Stock_Count_History.aspx"
for attempt in $(seq 60); do
	curl -sf -o /dev/null "$page?stockType=1&langId=1&docId=0&invId=1&invName=Shop&crForm=0" && break
	sleep 1
done
echo "Serving $page"

if [ "${1:-}" = test ]; then
	PORT=$PORT dotnet test tests/StockCountReport.Tests.csproj
fi
