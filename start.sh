#!/usr/bin/env bash
# Starts the game-server stand-in and the game (the host program) together. Type commands to the game:
# tap NAME | type TEXT | key KEYCODE | wait N | list | quit. The run folder is ./run unless one is given.
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v:q -clp:ErrorsOnly host/Host.csproj
dotnet build -nologo -v:q -clp:ErrorsOnly stubs/Server/Server.csproj
dotnet stubs/Server/bin/Debug/net10.0/Server.dll game/resources/StreamingAssets/AvabelSetting.xml &
server=$!
trap 'kill $server 2>/dev/null' EXIT
dotnet host/bin/Debug/net10.0/Host.dll "${1:-run}"
