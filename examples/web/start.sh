#!/bin/bash
# Builds the web controls, fills bin/ and serves this example on http://127.0.0.1:8080/ with nginx
# and fastcgi-mono-server4 (MariaDB with examples/shop.sql must be running: ../start-mariadb.sh).
set -euo pipefail
cd "$(dirname "$0")"
for project in ../../002_MELNEMEX/MELNEMEX.EditControl.csproj ../../003_MELNEMEXMultiUploader/MELNEMEX.MultiUploader.csproj \
    ../../005_MELNEMEX/MELNEMEX.SearchControl.csproj; do
  dotnet build "$project" -nologo -v q --disable-build-servers -o bin
done
# MySqlConnector and what it needs, from the schema reader's own build output.
dotnet build ../../012_CodeGenerator/MELNEMEX.CodeGenerator.csproj -nologo -v q --disable-build-servers >/dev/null
mysql=../../012_CodeGenerator/bin/Debug/net48
cp $mysql/MySqlConnector.dll $mysql/Microsoft.*.dll $mysql/System.*.dll bin/
mkdir -p uploads
../serve-site.sh . "${1:-8080}"
