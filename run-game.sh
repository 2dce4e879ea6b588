#!/usr/bin/env bash
# Starts the game with what it needs from stubs/: builds, starts the server stand-in on PORT
# (8080 by default) and runs the game with http_proxy pointing at it.
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-8080}
dotnet build TordeNo.sln --nologo -v q
dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll "$port" &
server=$!
trap 'kill $server' EXIT
until (echo > /dev/tcp/127.0.0.1/"$port") 2>/dev/null; do sleep 0.2; done
http_proxy=http://127.0.0.1:$port dotnet 003_Snippets/bin/Debug/net10.0/TordeNo.dll
