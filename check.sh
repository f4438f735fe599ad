#!/usr/bin/env bash
# One command for a clean checkout: installs what is missing, starts the storage server (Azurite)
# on 127.0.0.1, builds Backend.sln, runs every test under Xvfb (one test project at a time: the
# storage tests share one Azurite, and a queue test counts all queues), and stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
npm ci --no-audit --no-fund
data=$(mktemp -d)
log=$(mktemp)
node_modules/.bin/azurite --silent --location "$data" --blobHost 127.0.0.1 --queueHost 127.0.0.1 \
  --skipApiVersionCheck --loose --disableTelemetry >/dev/null 2>&1 &
azurite=$!
trap 'kill $azurite 2>/dev/null; wait $azurite 2>/dev/null; rm -rf "$data" "$log" || true' EXIT
for _ in $(seq 60); do (echo > /dev/tcp/127.0.0.1/10001) 2>/dev/null && break; sleep 1; done
dotnet build Backend.sln
status=0
xvfb-run -a dotnet test Backend.sln --no-build -m:1 2>&1 | tee "$log" || status=$?
awk -F'[:,]' '/^(Passed|Failed)!/ { f += $2; p += $4 } END { printf "%d passed, %d failed\n", p, f }' "$log"
exit $status
