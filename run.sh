#!/usr/bin/env bash
# Starts the game's server stand-in (stubs/GameServer), then the game (Player) in the foreground,
# reading touch commands from standard input; the server stops when the game ends.
set -e
cd "$(dirname "$0")"
for p in stubs/GameServer/GameServer.csproj Player/Player.csproj; do
    dotnet build "$p" -nologo -v q -clp:ErrorsOnly >&2
done
up() { (exec 3<>/dev/tcp/127.0.0.1/8080) 2>/dev/null; }
# A second player on this machine (another GAME_DATA_DIR) joins the server that is already up.
if ! up; then
    dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >"${SERVER_LOG:-/tmp/sudoku-server.log}" 2>&1 &
    server=$!
    trap 'kill $server 2>/dev/null' EXIT
    for i in $(seq 100); do
        up && break
        sleep 0.1
    done
fi
dotnet Player/bin/Debug/net10.0/Player.dll
