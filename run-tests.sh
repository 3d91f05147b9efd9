#!/bin/bash
# Builds the whole solution and runs every test under Mono (under Xvfb where no display is).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build MELNEMEX.slnx -c Debug -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/bin/Debug/net48
status=0
if [ -n "${DISPLAY:-}" ]; then
  mono "$runner" Tests.dll "$@" | tee xunit.log || status=$?
else
  xvfb-run -a mono "$runner" Tests.dll "$@" | tee xunit.log || status=$?
fi
# The runner's summary as a plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' xunit.log |
  awk '{ print $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit $status
