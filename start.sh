#!/bin/bash
# Builds the site and serves src/ at http://127.0.0.1:8080/: fastcgi-mono-server4 behind nginx.
# Ending this script stops both.
set -euo pipefail
cd "$(dirname "$0")"
repo=$(pwd)

dotnet build src

fastcgi-mono-server4 /applications=/:"$repo/src" /socket=tcp:127.0.0.1:9000 &
mono_pid=$!
nginx -p "$repo" -c nginx.conf &
nginx_pid=$!

trap 'kill $mono_pid $nginx_pid 2>/dev/null' EXIT
trap 'exit 143' TERM
trap 'exit 130' INT
wait $nginx_pid
