#!/usr/bin/env bash
# tellera.abm: ./run.sh install | test | start | stop
#   install  the Debian packages, and Azurite (stubs/) from npm
#   test     build, start private services on 127.0.0.1, run all tests, stop them
#   start    build and start the application for use on 127.0.0.1 (data kept in .state/run); stop ends it
set -euo pipefail
export LANG=C.UTF-8 LC_ALL=C.UTF-8
root=$(cd "$(dirname "$0")" && pwd)
web=$root/src/tellera.abm
port=8080
url=http://127.0.0.1:$port

install() {
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light mariadb-server \
    odbc-mariadb unixodbc curl >/dev/null
  (cd "$root/stubs" && npm ci --no-audit --no-fund)
}

start_services() {   # $1: folder for the data and pid files
  local state=$1 db=$1/db sock=$1/db/mysql.sock
  mkdir -p "$state/nginx"
  if [ ! -d "$db/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$db" --user=root --auth-root-authentication-method=socket \
      --skip-test-db --lower-case-table-names=1 >/dev/null
    local fresh=1
  fi
  mariadbd --no-defaults --datadir="$db" --socket="$sock" --port=3306 --bind-address=127.0.0.1 --user=root \
    --lower-case-table-names=1 --sql-mode=NO_ENGINE_SUBSTITUTION --character-set-server=utf8mb4 \
    --collation-server=utf8mb4_general_ci --pid-file="$state/mariadbd.pid" --log-error="$state/mariadbd.log" >/dev/null 2>&1 &
  until mariadb-admin --socket="$sock" -uroot ping >/dev/null 2>&1; do sleep 0.2; done
  if [ -n "${fresh:-}" ]; then
    mariadb --socket="$sock" -uroot -e "CREATE DATABASE tellera; CREATE USER 'tellera'@'%' IDENTIFIED BY 'tellera';
      GRANT ALL ON tellera.* TO 'tellera'@'%';"
    mariadb --socket="$sock" -uroot tellera < "$root/src/schema.sql"
  fi
  node "$root/stubs/node_modules/azurite/dist/src/blob/main.js" --blobHost 127.0.0.1 --blobPort 10000 \
    --location "$state/azurite" --disableTelemetry --silent >"$state/azurite.log" 2>&1 &
  echo $! > "$state/azurite.pid"
  (cd "$state" && MONO_MANAGED_WATCHER=disabled exec fastcgi-mono-server4 /applications=/:"$web" \
    /socket=tcp:127.0.0.1:9000 >"$state/fastcgi.log" 2>&1) &
  echo $! > "$state/fastcgi.pid"
  cat > "$state/nginx/nginx.conf" <<CONF
pid $state/nginx/nginx.pid;
error_log $state/nginx/error.log;
events {}
http {
  client_body_temp_path $state/nginx/body; fastcgi_temp_path $state/nginx/fastcgi;
  proxy_temp_path $state/nginx/proxy; uwsgi_temp_path $state/nginx/uwsgi; scgi_temp_path $state/nginx/scgi;
  access_log off;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$port;
    root $web;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  nginx -c "$state/nginx/nginx.conf" -p "$state/nginx"
  # the first request compiles the application: wait until the API answers
  until [ "$(curl -s -m 60 -o /dev/null -w '%{http_code}' "$url/api/Anchorbuyerdashboard/Getinstitutionlist")" = 401 ]; do sleep 1; done
}

stop_services() {
  local state=$1 f
  for f in nginx/nginx.pid fastcgi.pid azurite.pid mariadbd.pid; do
    [ -f "$state/$f" ] && kill "$(cat "$state/$f")" 2>/dev/null || true
    rm -f "$state/$f"
  done
  wait 2>/dev/null || true
}

case "${1:-}" in
  install) install ;;
  test)
    dotnet build "$web/tellera.abm.csproj" -nologo -v q
    state=$root/.state/test
    rm -rf "$state"
    trap 'stop_services "$state"' EXIT
    start_services "$state"
    TELLERA_URL=$url TELLERA_DB="$(grep -o 'Driver=[^"]*' "$web/Web.config")" dotnet test "$root/tests/tellera.abm.Tests" -nologo
    ;;
  start)
    dotnet build "$web/tellera.abm.csproj" -nologo -v q
    start_services "$root/.state/run"
    echo "tellera.abm is running at $url (stop it with: ./run.sh stop)"
    ;;
  stop) stop_services "$root/.state/run" ;;
  *) echo "usage: $0 install|test|start|stop" >&2; exit 2 ;;
esac
