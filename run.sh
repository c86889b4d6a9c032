#!/usr/bin/env bash
# Builds APMENU and the DNN stand-in, assembles the example site in site/ and serves it on
# 127.0.0.1:$PORT (default 8080) with fastcgi-mono-server4 behind nginx.
#   ./run.sh start    build, assemble, serve in the background
#   ./run.sh stop     stop serving
#   ./run.sh test     start, run the tests (they write their pages under /t/), stop
set -e
cd "$(dirname "$0")"
export PORT=${PORT:-8080}
export SITE=$PWD/site

stop() {
    for pid in "$SITE"/*.pid; do
        [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
    done
    rm -f "$SITE"/*.pid
}

start() {
    stop
    dotnet build src/APMENU.csproj -c Release -o build --nologo -v q
    npm ci --silent --no-audit --no-fund
    rm -rf "$SITE"
    mkdir -p "$SITE/bin" "$SITE/DesktopModules/APMENU/JS"
    cp -r example/. "$SITE/"
    cp build/APMENU.dll build/DotNetNuke.dll "$SITE/bin/"
    cp -r src/APMENU.ascx src/App_LocalResources src/JS "$SITE/DesktopModules/APMENU/"
    cp node_modules/jquery/dist/jquery.min.js node_modules/jquery-ui-dist/jquery-ui.min.js \
       node_modules/jquery.easing/jquery.easing.js "$SITE/DesktopModules/APMENU/JS/"
    cat > "$SITE/nginx.conf" <<CONF
user root;
pid $SITE/nginx.pid;
error_log $SITE/nginx.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME $SITE\$fastcgi_script_name;
            fastcgi_pass unix:$SITE/mono.sock;
        }
    }
}
CONF
    fastcgi-mono-server4 /applications=/:"$SITE" /socket=unix:"$SITE/mono.sock" \
        /logfile="$SITE/mono.log" > "$SITE/mono.out" 2>&1 &
    echo $! > "$SITE/mono.pid"
    nginx -c "$SITE/nginx.conf" -e "$SITE/nginx.log"
    for i in $(seq 60); do
        curl -sf -o /dev/null "http://127.0.0.1:$PORT/Default.aspx" && break
        sleep 1
    done
    echo "serving http://127.0.0.1:$PORT/Default.aspx?tabid=1"
}

case "$1" in
    start) start ;;
    stop) stop ;;
    test)
        start
        trap stop EXIT
        dotnet test tests/APMENU.Tests.csproj --nologo
        ;;
    *) echo "usage: $0 start|stop|test"; exit 2 ;;
esac
