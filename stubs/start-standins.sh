#!/usr/bin/env bash
# Starts the stand-ins for what can't be had here (see README, "Stand-ins"); it stands in for the
# network and the services' real certificates:
#   - points the services' host names at 127.0.0.1 in /etc/hosts (once),
#   - makes a local certificate authority and a server certificate for those names (once, in
#     stubs/server/data/) and adds the authority to the system's and Mono's trust,
#   - copies stubs/bin/* (ffmpeg.exe and the companion tools) into bin/ beside the programs,
#   - starts stubs/server/server.py in the background (its pid in stubs/server/data/server.pid).
# "stubs/start-standins.sh stop" stops the server again. Needs root (ports 80/443, /etc/hosts).
set -eu
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
data="$here/server/data"
pidfile="$data/server.pid"
hosts="www.updates.example gdata.youtube.com uploads.gdata.youtube.com www.google.com api.twitter.com i.ytimg.com"
trusted=/usr/local/share/ca-certificates/solvarex-standins.crt

stop() {  # ends the server started last, and waits until its ports are free
  if [ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null; then
    while kill -0 "$(cat "$pidfile")" 2>/dev/null; do sleep 0.1; done
  fi
  rm -f "$pidfile"
}
if [ "${1:-}" = "stop" ]; then stop; exit 0; fi

for h in $hosts; do
  grep -qE "^127\.0\.0\.1[[:space:]]+$h\$" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done

mkdir -p "$top/bin" "$data"
cp "$here"/bin/* "$top/bin/"

if [ ! -s "$data/server.crt" ]; then
  san=$(printf 'DNS:%s,' $hosts)
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=SolvaRex stand-in CA" \
    -keyout "$data/ca.key" -out "$data/ca.crt" 2>/dev/null
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=gdata.youtube.com" \
    -CA "$data/ca.crt" -CAkey "$data/ca.key" -addext "subjectAltName=${san%,}" \
    -addext "basicConstraints=CA:FALSE" -addext "extendedKeyUsage=serverAuth" \
    -keyout "$data/server.key" -out "$data/server.crt" 2>/dev/null
fi
if ! cmp -s "$data/ca.crt" "$trusted"; then
  cp "$data/ca.crt" "$trusted"
  update-ca-certificates >/dev/null 2>&1
  cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
fi

stop
python3 "$here/server/server.py" --data "$data" > "$data/server.log" 2>&1 &
echo $! > "$pidfile"
for _ in $(seq 50); do
  (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null && exit 0
  sleep 0.2
done
echo "stand-in server did not start; see $data/server.log" >&2
exit 1
