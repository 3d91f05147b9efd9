#!/bin/bash
# Builds and starts the code generator from its own folder (under xvfb-run when no display is).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build CodeGenerator.csproj -nologo -v q
cd bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then exec mono CodeGenerator.exe; else exec xvfb-run -a mono CodeGenerator.exe; fi
