#!/usr/bin/env bash
# Stand-in for the serial devices of the bench (robots, ATE station, docking station, multimeter) and the other hosts:
# starts one socat pseudo-terminal pair per device, its host end a link /dev/ttyUSB<n> (a name Mono's
# SerialPort.GetPortNames() lists, so ComPort.Open accepts it), its other end held by a DeviceStandIn process that plays
# the device. Then the hosts of stubs/hosts/ on 127.0.0.1, their names in /etc/hosts: FTP :2120 and HTTP :80 (files
# tree, ERP web service) for fsmain/fsback1/fsback2.example and testersmain.example, the remote-access relay :8080 with
# its own RC robot, SMTP smtp.example:2525, and hex2bin.exe where Mono looks for it. Also builds the LD_PRELOAD
# serial-line shim and starts stubs/SqlServerStandIn/start-sql.sh (and stops it) when that file exists.
#
#   bash stubs/start.sh          start (restarts what runs already)
#   bash stubs/start.sh stop     stop everything this script started
#   bash stubs/start.sh shim     only build the serial-line shim
#
# Device -> port (override with STANDIN_DEVICES="KIND:n ..."; kinds RK RS RC RX RT ATE DOCK METER):
#   RK robot /dev/ttyUSB7, RS robot /dev/ttyUSB8, ATE station /dev/ttyUSB9, docking station /dev/ttyUSB10,
#   multimeter /dev/ttyUSB11. The relay's RC robot (serial number RC2000123) has its host end at $RUN/relay-rc.host,
#   a name outside the port list, so that a robot search never takes it.
# Hosts (stubs/hosts/*.py, Debian's python3 with python3-pyftpdlib and python3-aiosmtpd): files tree copied to
#   $RUN/files/Files, ERP robots to $RUN/priority_robots.json, mail kept in $RUN/mail/*.eml.
# Pids, logs, pty ends and SD-card folders are in $STANDIN_RUN_DIR (default /tmp/standins).
#
# The library's process must run with the shim preloaded, or Mono cannot open a pseudo-terminal (NOTES.md):
#   LD_PRELOAD=$PWD/stubs/serial-shim/libttyshim.so xvfb-run -a dotnet test Server.slnx
# (an absolute path keeps working when a child process changes its working directory).
# Needs root (links in /dev, /etc/hosts, ports 80 and 2120), socat, gcc, mono, the .NET SDK, python3-pyftpdlib and
# python3-aiosmtpd.
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$PWD
RUN=${STANDIN_RUN_DIR:-/tmp/standins}
DEVICES=${STANDIN_DEVICES:-"RK:7 RS:8 ATE:9 DOCK:10 METER:11"}
SHIM=stubs/serial-shim/libttyshim.so
PROJECT=stubs/DeviceStandIn
EXE=$PROJECT/bin/Debug/net48/DeviceStandIn.exe
SQL=stubs/SqlServerStandIn/start-sql.sh
PY=/usr/bin/python3                                   # Debian's python3, which has pyftpdlib and aiosmtpd
HOST_NAMES="fsmain.example fsback1.example fsback2.example testersmain.example smtp.example"
# Packer.cs runs @"C:\RenbeLio\Robotools\Project\Files\\hex2bin.exe"; Mono's Process.Start drops "C:" and turns the
# backslashes round, so it starts /RenbeLio/Robotools/Project/Files//hex2bin.exe.
HEX2BIN=/RenbeLio/Robotools/Project/Files/hex2bin.exe
RELAY_ROBOT=RC relay_serial=RC2000123                 # stubs/DeviceStandIn/Robot.cs: kind + RobotType number + "000123"

stop_all() {
  local pidfile pid
  for pidfile in "$RUN"/*.standin.pid "$RUN"/*.socat.pid; do
    [ -e "$pidfile" ] || continue
    pid=$(cat "$pidfile")
    kill "$pid" 2>/dev/null || true
    for _ in $(seq 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    rm -f "$pidfile"
  done
  rm -f "$RUN/relay-rc.host"
  if [ -f "$HEX2BIN" ] && cmp -s "$HEX2BIN" stubs/hosts/hex2bin.py; then
    rm -f "$HEX2BIN"; rmdir -p "$(dirname "$HEX2BIN")" 2>/dev/null || true
  fi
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

# start_device KIND HOST-END NAME: a socat pair and the DeviceStandIn process on its other end
start_device() {
  local kind=$1 port=$2 name=$3 end=$RUN/$3.dev
  rm -f "$port" "$end"
  setsid bash -c 'echo $$ >"$0"; exec socat -d pty,raw,echo=0,link="$1" pty,raw,echo=0,link="$2"' \
    "$RUN/$name.socat.pid" "$port" "$end" </dev/null >"$RUN/$name.socat.log" 2>&1 &
  for _ in $(seq 50); do [ -e "$port" ] && [ -e "$end" ] && break; sleep 0.1; done
  setsid bash -c 'echo $$ >"$0"; exec mono "$@"' \
    "$RUN/$name.standin.pid" "$RUN/bin/DeviceStandIn.exe" "$kind" "$end" --sd "$RUN/$name-sd" </dev/null >"$RUN/$name.log" 2>&1 &
  wait_ready "$name" 300
  printf '%-6s %s\n' "$kind" "$port"
}

# wait_ready NAME TENTHS: until $RUN/NAME.log has a line "ready ..."
wait_ready() {
  for _ in $(seq "$2"); do grep -q '^ready' "$RUN/$1.log" 2>/dev/null && return 0; sleep 0.1; done
  echo "$1 stand-in did not start, see $RUN/$1.log:" >&2; tail -5 "$RUN/$1.log" >&2; stop_all; exit 1
}

# start_host NAME SCRIPT ARGS...: one of the hosts of stubs/hosts
start_host() {
  local name=$1; shift
  setsid bash -c 'echo $$ >"$0"; exec "$@"' "$RUN/$name.standin.pid" "$PY" -u "$@" </dev/null >"$RUN/$name.log" 2>&1 &
  wait_ready "$name" 100
}

for device in $DEVICES; do
  kind=${device%%:*}
  port=/dev/ttyUSB${device#*:}
  if [ -e "$port" ] && [ ! -L "$port" ]; then echo "$port is a real device, skipping $kind" >&2; continue; fi
  start_device "$kind" "$port" "$(echo "$kind" | tr 'A-Z' 'a-z')"
done
start_device "$RELAY_ROBOT" "$RUN/relay-rc.host" relay-rc

# the hosts' names point at this machine (idempotent; start-sql.sh adds the SQL names the same way)
for host in $HOST_NAMES; do
  grep -qE "^127\.0\.0\.1[[:space:]]+$host([[:space:]]|\$)" /etc/hosts || echo "127.0.0.1 $host" >>/etc/hosts
done
rm -rf "$RUN/files" "$RUN/mail" && mkdir -p "$RUN/mail" && cp -r stubs/hosts/files "$RUN/files"
cp stubs/hosts/priority_robots.json "$RUN/priority_robots.json"
start_host ftp stubs/hosts/ftp.py --root "$RUN/files" --port 2120
start_host web stubs/hosts/web.py --files "$RUN/files" --robots "$RUN/priority_robots.json" --port 80
start_host relay stubs/hosts/relay.py --robot "$relay_serial=$RUN/relay-rc.host" --port 8080
start_host smtp stubs/hosts/smtp.py --mail "$RUN/mail" --port 2525
install -D -m 755 stubs/hosts/hex2bin.py "$HEX2BIN"
echo "hosts  ftp :2120, http :80 (files, ERP), relay :8080 ($relay_serial), smtp smtp.example:2525, $HEX2BIN"

if [ -f "$SQL" ]; then bash "$SQL"; fi

echo "stand-ins running; logs in $RUN; stop with: bash stubs/start.sh stop"
echo "run the library with: export LD_PRELOAD=$ROOT/$SHIM"
