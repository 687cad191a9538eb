#!/usr/bin/env bash
# Runs the example host against the stand-in services (stubs/CloudServer).
#   example/run.sh PROVIDER COMMAND...   e.g. example/run.sh SkyDrive login
#   example/run.sh stop                  stops the stand-in server
# The server keeps running between commands, so the items and tokens of one are there for the next.
set -u
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
port=${CLOUD_SERVER_PORT:-8765}
state="$here/.state"
server="$top/stubs/CloudServer/bin/Debug/net48/CloudServer.exe"
exe="$here/bin/Debug/net48/Example.exe"
mkdir -p "$state"

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }

if [ "${1:-}" = stop ]; then
  [ -f "$state/server.pid" ] && kill "$(cat "$state/server.pid")" 2>/dev/null
  rm -f "$state/server.pid"
  echo "stand-in server stopped"
  exit 0
fi
if [ ! -f "$exe" ] || [ ! -f "$server" ]; then
  dotnet build "$top/BackEnd.sln" -v quiet -nologo >/dev/null || exit 1
fi
if ! listening; then
  nohup mono "$server" "$port" > "$state/server.log" 2>&1 &
  echo $! > "$state/server.pid"
  for _ in $(seq 50); do listening && break; sleep 0.2; done
fi
export CLOUD_SERVER="http://127.0.0.1:$port" TEMP="$state" MONO_BROWSER_ENGINE=webkit MONO_IOMAP=all
xvfb-run -a mono "$exe" "$@" 2> "$state/example.err" | grep -v '^\[' 
exit "${PIPESTATUS[0]}"
