#!/usr/bin/env bash
# Builds the three parts and runs every test under Mono against the loaded PostgreSQL database.
# Installs what is missing first (Debian's mono-complete, postgresql and python3; lighttpd and mono-fastcgi-server4
# for the example page), then starts PostgreSQL on 127.0.0.1.
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v pg_ctlcluster >/dev/null || need+=(postgresql)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
[ -x /usr/sbin/lighttpd ] || need+=(lighttpd)
[ -x /usr/bin/python3 ] || need+=(python3)    # the service tests' stand-ins (smtpd, stubs/website.py)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi
bash 002_DAL/database/load.sh
dotnet build Backend.sln -c Release -nologo -v q
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Release/net48/Tests.dll
