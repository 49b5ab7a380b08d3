#!/usr/bin/env bash
# Builds the whole solution and runs every test. Installs and starts the database servers the
# tests use (MariaDB, Firebird 3) on 127.0.0.1 when they are missing.
set -euo pipefail
cd "$(dirname "$0")/.."
bash tests/servers.sh
dotnet build ARP.slnx -v q -nologo
dotnet test ARP.slnx --no-build -v q -nologo
