#!/usr/bin/env bash
# Builds everything and serves CCSample1 with fastcgi-mono-server4 behind nginx, both on
# 127.0.0.1. Given a command, runs it once the page answers and stops both after it; else serves
# until stopped (Ctrl+C).
set -eu
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9001}
dotnet build
run=$PWD/.run
site=$PWD/CCSample1
mkdir -p "$run"
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
	access_log $run/access.log;
	client_body_temp_path $run/body;
	fastcgi_temp_path $run/fastcgi;
	proxy_temp_path $run/proxy;
	scgi_temp_path $run/scgi;
	uwsgi_temp_path $run/uwsgi;
	server {
		listen 127.0.0.1:$PORT;
		root $site;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
		}
	}
}
CONF
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$run/fastcgi.log" 2>&1 &
fastcgi=$!
nginx -e "$run/error.log" -c "$run/nginx.conf" -g "daemon off;" &
web=$!
trap 'kill $fastcgi $web 2>/dev/null || true' EXIT
export SITE_URL=http://127.0.0.1:$PORT/WebForm1.aspx
for i in $(seq 60); do
	curl -sf -o /dev/null "$SITE_URL" && break
	sleep 2
done
curl -sf -o /dev/null "$SITE_URL"
echo "Serving $SITE_URL"
if [ $# -gt 0 ]; then
	"$@"
else
	wait
fi
