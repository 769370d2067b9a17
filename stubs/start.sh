#!/usr/bin/env bash
# Starts the server stand-in and the app on the stand-in phone; the phone reads its commands
# from stdin. SOLRITOR_SERVER (default http://localhost:5080/) is where both meet.
set -e
cd "$(dirname "$0")/.."
export SOLRITOR_SERVER="${SOLRITOR_SERVER:-http://localhost:5080/}"
dotnet build SolriTor.sln -v q -nologo >&2
dotnet stubs/Server/bin/Debug/net10.0/SolriTor.Server.dll >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do curl -s -o /dev/null "${SOLRITOR_SERVER}api/CheckAppVersion" && break; sleep 0.2; done
dotnet stubs/Device/bin/Debug/net10.0/SolriTor.Device.dll
