#!/usr/bin/env bash
# Starts the stand-ins for what can't be had here (see README, "Stand-ins"):
#   - points the services' host names at 127.0.0.1 in /etc/hosts (once),
#   - copies stubs/bin/* (ffmpeg.exe and the companion tools) into bin/ beside the programs,
#   - starts stubs/server/server.py in the background (its pid in stubs/server/data/server.pid).
# "stubs/start-standins.sh stop" stops the server again. Needs root (ports 80/443, /etc/hosts).
set -eu
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
data="$here/server/data"
pidfile="$data/server.pid"
hosts="www.updates.example"

if [ "${1:-}" = "stop" ]; then
  [ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
  rm -f "$pidfile"
  exit 0
fi

for h in $hosts; do
  grep -qE "^127\.0\.0\.1[[:space:]]+$h\$" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done

mkdir -p "$top/bin" "$data"
cp "$here"/bin/* "$top/bin/"

[ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
python3 "$here/server/server.py" --data "$data" > "$data/server.log" 2>&1 &
echo $! > "$pidfile"
for _ in $(seq 50); do
  (exec 3<>/dev/tcp/127.0.0.1/80) 2>/dev/null && exit 0
  sleep 0.2
done
echo "stand-in server did not start; see $data/server.log" >&2
exit 1
