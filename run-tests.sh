#!/bin/bash
# Builds the whole solution and runs every test under Mono (under Xvfb where no display is).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build MELNEMEX.slnx -c Debug -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then
  mono "$runner" Tests.dll "$@"
else
  xvfb-run -a mono "$runner" Tests.dll "$@"
fi
