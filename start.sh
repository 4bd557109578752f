#!/usr/bin/env bash
# Builds and starts the program: the SQL Server stand-in (stubs/SqlServer) on 127.0.0.1:1433 with
# src/App_Data/Schema.sql, fastcgi-mono-server4 serving src/ on 127.0.0.1:9000 and nginx in front, so that the
# page is at http://127.0.0.1:8080/Default.aspx; Ctrl-C stops all three. `bash start.sh test` builds and runs
# the tests against it instead, then stops all three and exits with the tests' status.
set -eo pipefail
cd "$(dirname "$0")"
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
dotnet build src -v q
dotnet build stubs/SqlServer -v q
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe src/App_Data/Schema.sql 1433 &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD" -c nginx.conf -e stderr &
for i in $(seq 60); do curl -sfo /dev/null http://127.0.0.1:8080/Default.aspx && break; sleep 1; done
if [ "$1" != test ]; then
    echo "Serving http://127.0.0.1:8080/Default.aspx"
    wait
fi
dotnet build tests -v q
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Tests.dll |
    awk '{ print } /Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed" }'
