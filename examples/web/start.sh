#!/bin/bash
# Builds the web controls, fills bin/ and serves this example on http://127.0.0.1:8080/ with nginx
# and fastcgi-mono-server4 (MariaDB with examples/shop.sql must be running: ../start-mariadb.sh).
set -euo pipefail
cd "$(dirname "$0")"
for project in ../../002_MELNEMEX/MELNEMEX.EditControl.csproj ../../003_MELNEMEXMultiUploader/MELNEMEX.MultiUploader.csproj \
    ../../005_MELNEMEX/MELNEMEX.SearchControl.csproj; do
  dotnet build "$project" -nologo -v q --disable-build-servers -o bin
done
dotnet build ../../012_CodeGenerator/MELNEMEX.CodeGenerator.csproj -nologo -v q --disable-build-servers -o /tmp/web-example-mysql >/dev/null
cp /tmp/web-example-mysql/MySqlConnector.dll /tmp/web-example-mysql/Microsoft.*.dll /tmp/web-example-mysql/System.*.dll bin/
mkdir -p uploads
../serve-site.sh . "${1:-8080}"
