#!/usr/bin/env bash
# Builds FenteDex.Api, lays the site out and serves it on 127.0.0.1:
# fastcgi-mono-server4 (Debian's mono-fastcgi-server4) behind nginx, both bound to 127.0.0.1.
# Usage: FenteDex.Api/run.sh          (SITE, HTTP_PORT, FCGI_PORT may be set in the environment)
#        FenteDex.Api/run.sh stop
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"
SITE="${SITE:-/tmp/fentedex-api}"
HTTP_PORT="${HTTP_PORT:-8004}"
FCGI_PORT="${FCGI_PORT:-9004}"

stop() {
  if [ -f "$SITE/run/nginx.pid" ]; then nginx -c "$SITE/run/nginx.conf" -p "$SITE/run" -s stop 2>/dev/null || true; fi
  if [ -f "$SITE/run/fastcgi.pid" ]; then kill "$(cat "$SITE/run/fastcgi.pid")" 2>/dev/null || true; rm -f "$SITE/run/fastcgi.pid"; fi
}
if [ "${1:-}" = "stop" ]; then stop; exit 0; fi

for cmd in fastcgi-mono-server4 nginx dotnet; do
  command -v "$cmd" >/dev/null || { echo "missing $cmd (apt-get install -y mono-fastcgi-server4 nginx; and the .NET SDK)" >&2; exit 1; }
done

dotnet build "$HERE/FenteDex.Api.csproj" -c Release --artifacts-path "$SITE/build" -nologo -v q
OUT="$SITE/build/bin/FenteDex.Api/release"

stop
rm -rf "$SITE/www" && mkdir -p "$SITE/www/bin" "$SITE/run/logs"
cp -r "$OUT"/. "$SITE/www/bin/"
mv "$SITE/www/bin/Global.asax" "$SITE/www/bin/appconfig.json" "$SITE/www/"
# The build's copy of Web.config carries the binding redirects it generated.
mv "$SITE/www/bin/FenteDex.Api.dll.config" "$SITE/www/Web.config"

cat > "$SITE/run/nginx.conf" <<CONF
worker_processes 1;
pid $SITE/run/nginx.pid;
error_log $SITE/run/logs/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $SITE/run/logs/nginx-access.log;
  client_body_temp_path $SITE/run/client_body;
  proxy_temp_path $SITE/run/proxy;
  fastcgi_temp_path $SITE/run/fastcgi;
  uwsgi_temp_path $SITE/run/uwsgi;
  scgi_temp_path $SITE/run/scgi;
  server {
    listen 127.0.0.1:$HTTP_PORT;
    root $SITE/www;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      fastcgi_read_timeout 600s;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

nohup fastcgi-mono-server4 /applications=/:"$SITE/www" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
  /logfile="$SITE/run/logs/fastcgi.log" /loglevels=Standard > "$SITE/run/logs/fastcgi.out" 2>&1 &
echo $! > "$SITE/run/fastcgi.pid"
nginx -c "$SITE/run/nginx.conf" -p "$SITE/run"

echo "FenteDex.Api: http://127.0.0.1:$HTTP_PORT/api/{controller}/{action}/{id}  (logs: $SITE/run/logs; stop: $0 stop)"
