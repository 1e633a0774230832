#!/usr/bin/env bash
# Builds and runs the tests: starts the stand-ins they need, then xvfb-run -a dotnet test.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/bd/iniciar.sh
xvfb-run -a dotnet test Dalrazo.Rf.RecepcionProveedor.slnx "$@"
