#!/usr/bin/env bash
# The WebView site on this machine.
#   ./site.sh install   the Debian packages it runs on (as root)
#   ./site.sh start     builds, then starts PostgreSQL, moto_server, fastcgi-mono-server4 and nginx on 127.0.0.1
#   ./site.sh test      starts the site, then runs the tests against it
#   ./site.sh stop      stops what start started
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
run=$root/run
site=$root/src/WebView
url=http://127.0.0.1:8088
s3=http://127.0.0.1:5000

install() {
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel libgdiplus mono-fastcgi-server4 nginx postgresql curl chromium
}

as_postgres() {
    runuser -u postgres -- "$@"
}

running() {
    [ -f "$run/$1.pid" ] && kill -0 "$(cat "$run/$1.pid")" 2>/dev/null
}

wait_for() {
    for _ in $(seq 60); do curl -s -o /dev/null "$1" && return 0; sleep 1; done
    echo "no answer from $1" >&2
    return 1
}

start() {
    dotnet build "$root/VellevanX.slnx" -nologo -v q
    mkdir -p "$run/eventlog"

    pg_lsclusters -h | grep -q "^15 main " || pg_createcluster 15 main
    pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
    as_postgres psql -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'vellevan'" | grep -q 1 ||
        as_postgres psql -qc "CREATE ROLE vellevan LOGIN PASSWORD 'vellevan'"
    as_postgres psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'vellevan'" | grep -q 1 ||
        as_postgres createdb -O vellevan vellevan
    PGPASSWORD=vellevan PGOPTIONS="-c client_min_messages=warning" psql -h 127.0.0.1 -U vellevan -d vellevan -q -f "$site/App_Data/schema.sql"

    if ! running moto; then
        moto_server -H 127.0.0.1 -p 5000 >"$run/moto.log" 2>&1 &
        echo $! >"$run/moto.pid"
    fi
    wait_for "$s3"
    curl -s -o /dev/null -X PUT "$s3/webview"
    curl -s -o /dev/null -X PUT "$s3/renderer"

    if ! running fastcgi; then
        MONO_EVENTLOG_TYPE="local:$run/eventlog" LD_LIBRARY_PATH="$site/bin" \
            fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 >"$run/fastcgi.log" 2>&1 &
        echo $! >"$run/fastcgi.pid"
    fi

    cat >"$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8088;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
    running nginx || nginx -c "$run/nginx.conf" -p "$run"
    wait_for "$url/ProjectUnavailable.htm"
    echo "The site: $url/Project.aspx"
}

stop() {
    [ -f "$run/nginx.conf" ] && nginx -c "$run/nginx.conf" -p "$run" -s stop 2>/dev/null || true
    for name in fastcgi moto; do
        running $name && kill "$(cat "$run/$name.pid")" || true
    done
    pg_ctlcluster 15 main stop 2>/dev/null || true
}

test() {
    start
    dotnet test "$root/tests/WebView.Tests" -nologo
}

"${1:?usage: ./site.sh install|start|test|stop}"
