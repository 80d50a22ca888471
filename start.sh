#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1 and the program on the host stand-in, which reads typed
# commands from standard input. PORT (default 5080) and TRANSAPP_DATA_DIR (the device's storage) may be set.
set -euo pipefail
cd "$(dirname "$0")"
port="${PORT:-5080}"
dotnet build TransApp.sln -v q -nologo >/dev/null
dotnet stubs/TransApp.Server/bin/Debug/net10.0/TransApp.Server.dll --port "$port" >/dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
TRANSAPP_REGISTRATION_URL="http://127.0.0.1:$port/" dotnet stubs/TransApp.Host/bin/Debug/net10.0/TransApp.Host.dll
