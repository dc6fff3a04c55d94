#!/usr/bin/env bash
# The start: the server stand-in on a free loopback port, the game pointed at it, then the player.
# ./play.sh [--debug]   (commands on standard input; see README)
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -v q -nologo stubs/GameServer >/dev/null
dotnet build -v q -nologo player >/dev/null
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])')
plain=""
[ "${1:-}" = "--debug" ] && plain="--plain"
exec 3< <(exec sleep 100000)   # the server runs until its input closes
feeder=$!
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$port" $plain <&3 &
server=$!
trap 'kill $server $feeder 2>/dev/null || true' EXIT
until (exec 4<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.1; done
export MONEY_SERVER_URL="http://127.0.0.1:$port"
dotnet run --no-build --project player -- "$@"
