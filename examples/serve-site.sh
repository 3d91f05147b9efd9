#!/bin/bash
# Serves an ASP.NET WebForms folder on http://127.0.0.1:PORT/ with nginx passing .aspx and .axd
# requests to fastcgi-mono-server4 (xsp4 from Debian does not start). Usage: serve-site.sh DIR PORT
set -euo pipefail
dir=$(cd "$1" && pwd)
port=${2:-8080}
fcgi=$((port + 1000))
run=/tmp/serve-site-$port
mkdir -p "$run"
pkill -f "fastcgi-mono-server4.*tcp:127.0.0.1:$fcgi" 2>/dev/null || true
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null || true
(cd "$dir" && nohup fastcgi-mono-server4 /applications=/:"$dir" /socket=tcp:127.0.0.1:$fcgi </dev/null >"$run/fastcgi.log" 2>&1 &)
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  include /etc/nginx/mime.types;
  access_log $run/access.log;
  client_body_temp_path $run;
  fastcgi_temp_path $run;
  server {
    listen 127.0.0.1:$port;
    root $dir;
    index Default.aspx index.html;
    location ~ \.(aspx|axd)\$ {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$fcgi;
    }
  }
}
CONF
nginx -c "$run/nginx.conf" </dev/null >"$run/nginx.out" 2>&1 || { cat "$run/nginx.out"; exit 1; }
echo "http://127.0.0.1:$port/"
