#!/usr/bin/env bash
# Serves the site: installs the Debian packages when missing, builds, creates the database when absent, then starts
# fastcgi-mono-server4 and nginx (nginx.conf) in the background on 127.0.0.1:$PORT and prints the sign-in address.
# SITE (the site folder, default src), PORT (default 8080) and RUN (pid and log files) may be set.
set -e
cd "$(dirname "$0")"
SITE=${SITE:-$PWD/src} PORT=${PORT:-8080}
RUN=${RUN:-/tmp/evretix-$PORT}
packages="mono-devel mono-fastcgi-server4 nginx-light libmono-sqlite4.0-cil libmono-i18n-cjk4.0-cil sqlite3 curl"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $packages >/dev/null
fi
dotnet build src/EvreTix.csproj -nologo -v q -o "$SITE/bin" >/dev/null
[ -f "$SITE/App_Data/EvreTix.db" ] || sqlite3 "$SITE/App_Data/EvreTix.db" < "$SITE/App_Data/EvreTix.sql"
mkdir -p "$RUN"
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$((PORT + 1)) > "$RUN/mono.log" 2>&1 &
echo $! > "$RUN/mono.pid"
sed "s|@PORT@|$PORT|; s|@FASTCGI@|$((PORT + 1))|; s|@SITE@|$SITE|; s|@RUN@|$RUN|" nginx.conf > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"
for i in $(seq 60); do curl -sf -o /dev/null "http://127.0.0.1:$PORT/Manage/Login.aspx" && break; sleep 1; done
echo "后台登录:http://127.0.0.1:$PORT/Manage/Login.aspx(admin / admin888)"
