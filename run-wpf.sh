#!/usr/bin/env bash
# Starts the server replacement and the app as the WPF window of a French practice PC would (text screen). Store: $1, else a copy of
# stubs/Server/sample-store.json in the app's data folder (sign in as kine / kine).
set -e
cd "$(dirname "$0")"
data="${LANNOTIX_DATA_DIR:-${XDG_DATA_HOME:-$HOME/.local/share}/LannoTix}"
store="${1:-$data/store.json}"
mkdir -p "$(dirname "$store")"
[ -f "$store" ] || cp stubs/Server/sample-store.json "$store"
dotnet build stubs/Host/Host.csproj -nologo -v q >&2
dotnet build stubs/Server/Server.csproj -nologo -v q >&2
dotnet stubs/Server/bin/Debug/net10.0/LannoTix.Server.dll --urls http://127.0.0.1:5080 --store "$store" >&2 &
server=$!
trap 'kill $server' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.5; done
LANG=fr_FR.UTF-8 LANNOTIX_SERVER_URL=http://127.0.0.1:5080/ dotnet stubs/Host/bin/Debug/net10.0/Host.dll wpf
