#!/usr/bin/env bash
# Starts the program: the ad and sign-in server's stand-in on a free port, then the player with its HTTP proxy
# pointed at it. The stand-in is stopped when the player ends.
set -e
cd "$(dirname "$0")"
dotnet build player -v q -nologo -clp:NoSummary
dotnet build stubs/AdServer -v q -nologo -clp:NoSummary
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/AdServer/bin/Debug/net10.0/AdServer.dll --urls http://127.0.0.1:$port --www stubs/AdServer/www &
trap "kill $!" EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.2; done
http_proxy=http://127.0.0.1:$port dotnet player/bin/Debug/net10.0/player.dll
