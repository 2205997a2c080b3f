#!/usr/bin/env bash
# Starts the game server stand-in on a free loopback port, points the client's API_BASEURL at it,
# runs the host (commands on standard input: tap NAME, type TEXT, wait SECONDS, quit), and stops
# the server when the host ends.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build host/Host.csproj -nologo -v q -clp:NoSummary >/dev/null
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q -clp:NoSummary >/dev/null
log=$(mktemp)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll 0 server-state.json >"$log" 2>&1 &  # accounts kept across runs
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until grep -q '^listening' "$log"; do kill -0 $server || { cat "$log"; exit 1; }; sleep 0.2; done
export API_BASEURL=$(sed -nE 's#^listening (http://[^/]+)/?$#\1#p' "$log" | head -1)
dotnet host/bin/Debug/net10.0/Host.dll
