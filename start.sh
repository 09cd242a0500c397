#!/usr/bin/env bash
# Builds the web app and serves it on http://127.0.0.1:${PORT:-8080}/ with Mono's FastCGI server behind
# nginx, in the foreground until stopped (Ctrl+C). The database is created on the first request from
# stubs/schema.sql when App_Data/inventory.db is missing.
set -euo pipefail
cd "$(dirname "$0")"
root="$PWD"
web="$root/002_lorvaVexFacadeUIWebSSInventorySy/src"
port="${PORT:-8080}"
fcgi_port="${FCGI_PORT:-9000}"
run="$root/run"

dotnet build "$web/lorvaVex.Facade.UI.Web.SS.InventorySystem.csproj"
(cd "$web" && npm install --no-audit --no-fund)

mkdir -p "$run/tmp"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/tmp/body;
    fastcgi_temp_path $run/tmp/fastcgi;
    proxy_temp_path $run/tmp/proxy;
    uwsgi_temp_path $run/tmp/uwsgi;
    scgi_temp_path $run/tmp/scgi;
    client_max_body_size 50m;
    large_client_header_buffers 4 32k;
    server {
        listen 127.0.0.1:$port;
        root $web;
        location / {
            fastcgi_pass 127.0.0.1:$fcgi_port;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:"$fcgi_port" > "$run/fastcgi.log" 2>&1 &
fcgi=$!
trap 'kill $fcgi 2>/dev/null' EXIT
echo "Serving http://127.0.0.1:$port/ (user admin, password Admin.2026)"
nginx -c "$run/nginx.conf"
