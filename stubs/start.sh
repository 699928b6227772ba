#!/usr/bin/env bash
# Starts the program as Android would, with what it needs from stubs/: the Graph stand-in beside it
# (FACEBOOK_GRAPH_URL points the game at it), then the host, which reads the device input from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/AndroidHost/AndroidHost.csproj -nologo -v q -o stubs/.out/host >&2
dotnet build stubs/GraphServer/GraphServer.csproj -nologo -v q -o stubs/.out/graph >&2
url=$(mktemp)
dotnet stubs/.out/graph/GraphServer.dll stubs/.out/graph/graph.json 0 > "$url" &
graph=$!
trap 'kill $graph 2>/dev/null' EXIT
until [ -s "$url" ]; do sleep 0.1; done
export FACEBOOK_GRAPH_URL=$(head -n 1 "$url")
dotnet stubs/.out/host/AndroidHost.dll
