#!/usr/bin/env bash
# Stand-in for the serial devices of the bench (robots, ATE station, docking station, multimeter): starts one socat
# pseudo-terminal pair per device, its host end a link /dev/ttyUSB<n> (a name Mono's SerialPort.GetPortNames() lists,
# so ComPort.Open accepts it), its other end held by a DeviceStandIn process that plays the device. Also builds the
# LD_PRELOAD serial-line shim and starts stubs/SqlServerStandIn/start-sql.sh (and stops it) when that file exists.
#
#   bash stubs/start.sh          start (restarts what runs already)
#   bash stubs/start.sh stop     stop everything this script started
#   bash stubs/start.sh shim     only build the serial-line shim
#
# Device -> port (override with STANDIN_DEVICES="KIND:n ..."; kinds RK RS RC RX RT ATE DOCK METER):
#   RK robot /dev/ttyUSB7, RS robot /dev/ttyUSB8, ATE station /dev/ttyUSB9, docking station /dev/ttyUSB10,
#   multimeter /dev/ttyUSB11.
# Pids, logs, pty ends and SD-card folders are in $STANDIN_RUN_DIR (default /tmp/standins).
#
# The library's process must run with the shim preloaded, or Mono cannot open a pseudo-terminal (NOTES.md):
#   LD_PRELOAD=$PWD/stubs/serial-shim/libttyshim.so xvfb-run -a dotnet test Server.slnx
# (an absolute path keeps working when a child process changes its working directory).
# Needs root (links in /dev), socat, gcc, mono and the .NET SDK.
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$PWD
RUN=${STANDIN_RUN_DIR:-/tmp/standins}
DEVICES=${STANDIN_DEVICES:-"RK:7 RS:8 ATE:9 DOCK:10 METER:11"}
SHIM=stubs/serial-shim/libttyshim.so
PROJECT=stubs/DeviceStandIn
EXE=$PROJECT/bin/Debug/net48/DeviceStandIn.exe
SQL=stubs/SqlServerStandIn/start-sql.sh

stop_all() {
  local pidfile pid
  for pidfile in "$RUN"/*.standin.pid "$RUN"/*.socat.pid; do
    [ -e "$pidfile" ] || continue
    pid=$(cat "$pidfile")
    kill "$pid" 2>/dev/null || true
    for _ in $(seq 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    rm -f "$pidfile"
  done
  for device in $DEVICES; do
    # only links socat made; a real /dev/ttyUSB device is never touched
    [ -L "/dev/ttyUSB${device#*:}" ] && rm -f "/dev/ttyUSB${device#*:}"
  done
  if [ -f "$SQL" ]; then bash "$SQL" stop || true; fi
}

build_shim() {
  if [ ! -f "$SHIM" ] || [ stubs/serial-shim/ttyshim.c -nt "$SHIM" ]; then
    gcc -shared -fPIC -O2 -Wall -o "$SHIM" stubs/serial-shim/ttyshim.c -ldl
  fi
}

if [ "${1:-}" = "shim" ]; then
  build_shim
  exit 0
fi

if [ "${1:-}" = "stop" ]; then
  stop_all
  echo "stand-ins stopped"
  exit 0
fi

stop_all
mkdir -p "$RUN"

build_shim
if [ ! -f "$EXE" ] || [ -n "$(find "$PROJECT" -name '*.cs*' -newer "$EXE" -not -path '*/obj/*' -not -path '*/bin/*')" ]; then
  dotnet build "$PROJECT/DeviceStandIn.csproj" -nologo -v q >"$RUN/build.log" 2>&1 || { cat "$RUN/build.log"; exit 1; }
fi
# run a copy, so that a later build of the solution never rewrites the assemblies of a running stand-in
rm -rf "$RUN/bin" && cp -r "$(dirname "$EXE")" "$RUN/bin"

for device in $DEVICES; do
  kind=${device%%:*}
  port=/dev/ttyUSB${device#*:}
  name=$(echo "$kind" | tr 'A-Z' 'a-z')
  end=$RUN/$name.dev
  if [ -e "$port" ] && [ ! -L "$port" ]; then echo "$port is a real device, skipping $kind" >&2; continue; fi
  rm -f "$port" "$end"
  setsid bash -c 'echo $$ >"$0"; exec socat -d pty,raw,echo=0,link="$1" pty,raw,echo=0,link="$2"' \
    "$RUN/$name.socat.pid" "$port" "$end" </dev/null >"$RUN/$name.socat.log" 2>&1 &
  for _ in $(seq 50); do [ -e "$port" ] && [ -e "$end" ] && break; sleep 0.1; done
  setsid bash -c 'echo $$ >"$0"; exec mono "$@"' \
    "$RUN/$name.standin.pid" "$RUN/bin/DeviceStandIn.exe" "$kind" "$end" --sd "$RUN/$name-sd" </dev/null >"$RUN/$name.log" 2>&1 &
  for _ in $(seq 300); do grep -q '^ready' "$RUN/$name.log" 2>/dev/null && break; sleep 0.1; done
  grep -q '^ready' "$RUN/$name.log" || { echo "$kind stand-in did not start, see $RUN/$name.log" >&2; stop_all; exit 1; }
  printf '%-6s %s\n' "$kind" "$port"
done

if [ -f "$SQL" ]; then bash "$SQL"; fi

echo "stand-ins running; logs in $RUN; stop with: bash stubs/start.sh stop"
echo "run the library with: export LD_PRELOAD=$ROOT/$SHIM"
