#!/usr/bin/env bash
# 启动整个网站：SQL Server 替身（SQLite 数据库）、fastcgi-mono-server4 和 nginx，都在 127.0.0.1 上。
#   bash start.sh        构建（需要时）、安装数据库（不存在时）并启动
#   bash start.sh stop   停止
# 环境变量 FOCUS_INSTANCE=名称 时在 run/名称/ 下另起一份（网站副本、数据库和端口各自独立，测试用），
# 端口取 FOCUS_HTTP_PORT、FOCUS_FCGI_PORT、FOCUS_DB_PORT。
set -uo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd); SITE=$ROOT/site; RUN=$ROOT/run
HTTP_PORT=${FOCUS_HTTP_PORT:-8080}; FCGI_PORT=${FOCUS_FCGI_PORT:-9000}; DB_PORT=${FOCUS_DB_PORT:-14330}
SMTP_PORT=${FOCUS_SMTP_PORT:-2525}
[ -n "${FOCUS_INSTANCE:-}" ] && RUN=$ROOT/run/$FOCUS_INSTANCE
STANDIN=$ROOT/stubs/SqlServer/bin/Release/SqlServerStandIn.dll
export MONO_IOMAP=all
mkdir -p "$RUN"

stop() {
  [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -p "$RUN" -s stop 2>/dev/null
  for p in fastcgi standin smtp; do
    [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null
    rm -f "$RUN/$p.pid"
  done
  sleep 1
}
wait_port() { for i in $(seq 1 100); do (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0; sleep 0.2; done; echo "port $1 did not open"; return 1; }

if [ "${1:-}" = "stop" ]; then stop; exit 0; fi
stop

# 构建并把各部分的程序集放进 site/bin
if [ ! -f 003_FocusAdminPages/bin/Debug/Focus.Admin.Pages.dll ] || [ "${1:-}" = "build" ]; then
  dotnet build FocusBMS.slnx -nologo -v q || exit 1
fi
mkdir -p "$SITE/bin"
for d in 0*/bin/Debug stubs/SQLDMO/bin/Debug stubs/YYControls/bin/Debug stubs/SqlSugar/bin/Debug; do
  [ -d "$d" ] && cp -u "$d"/*.dll "$SITE/bin/" 2>/dev/null
done
[ -f 001_FocusUpdate/bin/Debug/Focus.Update.exe ] && cp -u 001_FocusUpdate/bin/Debug/Focus.Update.exe "$SITE/bin/"
[ -f "$STANDIN" ] || dotnet build stubs/SqlServer/SqlServerStandIn.csproj -c Release -nologo -v q || exit 1
mkdir -p "$SITE/upload" "$SITE/cache" "$SITE/backup"
if [ -n "${FOCUS_INSTANCE:-}" ]; then
  rm -rf "$RUN/site"; cp -a "$SITE" "$RUN/site"; SITE=$RUN/site
  sed -i "s/127\.0\.0\.1,14330/127.0.0.1,$DB_PORT/" "$SITE/config/base.config"
  sed -i "s/<Smtp>127\.0\.0\.1:2525</<Smtp>127.0.0.1:$SMTP_PORT</" "$SITE/config/email.config"
fi

# 把默认模板编译成前台页面（同后台模板“编译”：TemplatesCompiler.CreateTemplate），生成的 *.aspx 不入库（site/.gitignore）
if [ ! -f "$SITE/bin/templatecompile.exe" ]; then
  echo 'class TemplateCompile { static int Main(string[] a) { string msg; bool ok = Focus.TemplateEngine.TemplatesCompiler.CreateTemplate(a[0], out msg); System.Console.WriteLine(msg); return ok ? 0 : 1; } }' > "$RUN/templatecompile.cs"
  mcs -nologo -r:"$SITE/bin/Focus.TemplateEngine.dll" -out:"$SITE/bin/templatecompile.exe" "$RUN/templatecompile.cs" || exit 1
fi
mono "$SITE/bin/templatecompile.exe" default || exit 1

# 没有数据库时，用替身的脚本模式（同 sqlcmd -i）安装表、存储过程和初始数据
if [ ! -f "$RUN/focus.db" ]; then
  S=006_FocusDataSqlServer/sql
  dotnet "$STANDIN" --db "$RUN/focus.db" --script $S/schema.sql --script $S/procedures.sql --script $S/seed.sql || { rm -f "$RUN/focus.db"; exit 1; }
fi

nohup dotnet "$STANDIN" --port $DB_PORT --db "$RUN/focus.db" > "$RUN/standin.log" 2>&1 & echo $! > "$RUN/standin.pid"
wait_port $DB_PORT || exit 1
nohup fastcgi-mono-server4 /applications=/:"$SITE"/ /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 & echo $! > "$RUN/fastcgi.pid"
wait_port $FCGI_PORT || exit 1
# 本机收信服务器（Debian 的 python3-aiosmtpd），收到的邮件打印在 smtp.log；实例只在给了 FOCUS_SMTP_PORT 时启动
if [ -z "${FOCUS_INSTANCE:-}" ] || [ -n "${FOCUS_SMTP_PORT:-}" ]; then
  PYTHONUNBUFFERED=1 nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:$SMTP_PORT > "$RUN/smtp.log" 2>&1 & echo $! > "$RUN/smtp.pid"
  wait_port $SMTP_PORT || exit 1
fi

mkdir -p "$RUN/tmp"
cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
  include /etc/nginx/mime.types;
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/tmp/body; proxy_temp_path $RUN/tmp/proxy; fastcgi_temp_path $RUN/tmp/fastcgi;
  uwsgi_temp_path $RUN/tmp/uwsgi; scgi_temp_path $RUN/tmp/scgi;
  server {
    listen 127.0.0.1:$HTTP_PORT;
    root $SITE;
    index index.aspx default.aspx;
    location ~ ^/(bin|config|backup)/ { deny all; }
    location ~ \.(aspx|ashx|asmx|axd)\$ {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf" -p "$RUN" || exit 1
echo "Focus BMS is running:"
echo "  public site: http://127.0.0.1:$HTTP_PORT/index.aspx"
echo "  admin area : http://127.0.0.1:$HTTP_PORT/admin/login.aspx"
