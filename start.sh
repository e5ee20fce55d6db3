#!/usr/bin/env bash
# The start: the game-server stand-in on 127.0.0.1 (stubs/GameServer), then the example pointed at
# its url-config, showing the boot log. The stand-in's ports are settings: GAME_SERVER_HTTP_PORT,
# GAME_SERVER_LOBBY_PORT, GAME_SERVER_GAME_PORT, GAME_SERVER_GAME_UDP_PORT (18080 to 18083).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v:q -clp:NoSummary
dotnet build example/Example.csproj -nologo -v:q -clp:NoSummary
port=${GAME_SERVER_HTTP_PORT:-18080}
# The stand-in's log is read until its own "started" line (its HTTP listener fails to start when a
# connection is already waiting), then shown as it comes.
exec 3< <(exec dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll)
server=$!
trap 'kill $server' EXIT
while read -r line <&3; do
	echo "$line"
	[[ $line == "GameServer: started;"* ]] && break
done
cat <&3 &
dotnet example/bin/Debug/net10.0/Example.dll "http://127.0.0.1:$port/url-config.json"
