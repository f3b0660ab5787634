#!/usr/bin/env bash
# ./run.sh test    installs what is missing, builds, runs the tests, prints "N passed, N failed"
# ./run.sh start   builds, starts the DrawServer in the background and the program
set -euo pipefail
cd "$(dirname "$0")"

install_missing() {
  local missing=()
  for package in mono-devel xvfb libgdiplus; do
    dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
  done
  if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    apt-get install -y "${missing[@]}"
  fi
}

run_tests() {
  dotnet build tests/Program.Tests.csproj -nologo -v q
  local runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
  local log
  log=$(mktemp)
  xvfb-run -a mono "$runner" tests/bin/Debug/net48/Program.Tests.dll -noshadow 2>&1 | tee "$log" || true
  local summary total failed errors skipped
  summary=$(grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$log" | tail -n 1)
  rm -f "$log"
  if [ -z "$summary" ]; then
    echo "0 passed, 1 failed"
    return 1
  fi
  total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
  errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
  failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
  skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
  echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
  [ "$total" -gt 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
}

start() {
  dotnet build src/Program.csproj -nologo -v q
  dotnet build stubs/DrawServer/DrawServer.csproj -nologo -v q
  mono stubs/DrawServer/bin/Debug/net48/DrawServer.exe &
  local server=$!
  trap "kill $server 2>/dev/null" EXIT
  sleep 1
  if [ -n "${DISPLAY:-}" ]; then
    mono src/bin/Debug/net48/Program.exe
  else
    xvfb-run -a mono src/bin/Debug/net48/Program.exe
  fi
}

case "${1:-}" in
  test) install_missing; run_tests ;;
  start) install_missing; start ;;
  *) echo "usage: ./run.sh test|start" >&2; exit 2 ;;
esac
