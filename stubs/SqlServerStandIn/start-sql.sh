#!/usr/bin/env bash
# Stand-in for SQL Server: builds the TDS stand-in if needed, points the code's *.example SQL server names at 127.0.0.1
# (and the seed's smtp.example) in /etc/hosts, and starts it in the background on 127.0.0.1:1010 (SQLite files under $SQL_STANDIN_DATA).
#   start-sql.sh           start (a no-op when it already runs)
#   start-sql.sh stop      stop it
#   start-sql.sh reset     stop, rebuild the databases from seed.sql, start
set -euo pipefail

here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
port="${SQL_STANDIN_PORT:-1010}"
state="${SQL_STANDIN_STATE:-/tmp/sql-standin}"
data="${SQL_STANDIN_DATA:-$state/data}"
pidfile="$state/sql-standin.pid"
log="$state/sql-standin.log"
exe="$here/bin/Release/net48/SqlServerStandIn.exe"
hosts=(sqlmain.example sqlback1.example sqlback2.example smtp.example)   # smtp.example: the mail row of seed.sql

running() { [[ -f "$pidfile" ]] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }

stop() {
    if running; then
        kill "$(cat "$pidfile")"
        for _ in $(seq 50); do running || break; sleep 0.1; done
    fi
    rm -f "$pidfile"
}

case "${1:-start}" in
    stop) stop; exit 0 ;;
    reset) stop; rm -rf "$data" ;;
    start) if running; then echo "SQL Server stand-in already runs (pid $(cat "$pidfile"))"; exit 0; fi ;;
    *) echo "usage: $0 [start|stop|reset]" >&2; exit 2 ;;
esac

mkdir -p "$state"
if [[ ! -f "$exe" || -n "$(find "$here" -maxdepth 1 \( -name '*.cs' -o -name '*.csproj' -o -name seed.sql \) -newer "$exe")" ]]; then
    dotnet build "$here/SqlServerStandIn.csproj" -c Release -nologo -v quiet >"$state/build.log" 2>&1 \
        || { cat "$state/build.log" >&2; exit 1; }
fi
# Databases built from another seed.sql (a changed one, or another checkout's sharing $data) are rebuilt.
seed_sum=$(sha1sum "$here/seed.sql" | cut -d' ' -f1)
if [[ -d "$data" && "$(cat "$data/seed.sha1" 2>/dev/null)" != "$seed_sum" ]]; then rm -rf "$data"; fi

for host in "${hosts[@]}"; do
    grep -qE "^127\.0\.0\.1[[:space:]]+$host([[:space:]]|\$)" /etc/hosts || echo "127.0.0.1 $host" >>/etc/hosts
done

nohup mono "$exe" --port "$port" --data "$data" --seed "$here/seed.sql" >"$log" 2>&1 &
echo $! >"$pidfile"
for _ in $(seq 100); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
        echo "$seed_sum" >"$data/seed.sha1"
        echo "SQL Server stand-in listens on 127.0.0.1:$port (pid $(cat "$pidfile"), log $log)"
        exit 0
    fi
    running || { cat "$log" >&2; exit 1; }
    sleep 0.2
done
echo "SQL Server stand-in did not open port $port; see $log" >&2
exit 1
