#!/usr/bin/env bash
# Builds and runs the tests: starts the stand-ins they need, then xvfb-run -a dotnet test.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/bd/iniciar.sh
# The reports servlet stand-in on 127.0.0.1:58890 (the port of the PDA_IMPR_PUERTO seed), and
# rwrun on the PATH.
if ! (exec 3<>/dev/tcp/127.0.0.1/58890) 2>/dev/null; then
  nohup python3 stubs/reports/reports.py servlet 58890 >/tmp/reports-servlet.log 2>&1 &
  for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/58890) 2>/dev/null && break; sleep 0.2; done
fi
export PATH="$PWD/stubs/reports:$PATH"
xvfb-run -a dotnet test Dalrazo.Rf.RecepcionProveedor.slnx "$@"
