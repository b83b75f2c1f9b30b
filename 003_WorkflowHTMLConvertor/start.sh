#!/usr/bin/env bash
# Starts the notification service WFLHTMLCONVERTOR the way it is run, in the foreground, until Ctrl-C or SIGTERM
# (which stop the service and the stand-ins):
#   the database (loaded with 002_DAL/database/load.sh), the SMTP stand-in (python3 -m smtpd DebuggingServer: the mails
#   go to WORK/smtp.log) and the web-site stand-in (stubs/website.py, answering from WORK/web/) on 127.0.0.1, the work
#   folder WORK, then mono-service -d:WORK --no-daemon WFLHTMLCONVERTOR.exe (it logs to WORK/forms/ServiceLog.txt).
# Usage: bash 003_WorkflowHTMLConvertor/start.sh [WORK]      (WORK: by default /tmp/wflhtmlconvertor)
# Environment: PGDATABASE (workflow), SMTP_PORT (8325), WEB_PORT (8380); LOAD_DB=0 keeps the database as it is;
# SERVICE_BIN: a folder holding the built WFLHTMLCONVERTOR.exe (by default it is built here, Release);
# SMTP_STANDIN=0: no SMTP stand-in, the service uses the SMTP server already listening on SMTP_PORT.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
work=${1:-/tmp/wflhtmlconvertor}
mkdir -p "$work" && work=$(cd "$work" && pwd)
db=${PGDATABASE:-workflow} smtp_port=${SMTP_PORT:-8325} web_port=${WEB_PORT:-8380}

[ "${LOAD_DB:-1}" = 0 ] || PGDATABASE=$db bash "$root/002_DAL/database/load.sh"
bin=${SERVICE_BIN:-}
if [ -z "$bin" ]; then
    dotnet build "$root/003_WorkflowHTMLConvertor/WFLHTMLCONVERTOR.csproj" -c Release -nologo -v q
    bin=$root/003_WorkflowHTMLConvertor/bin/Release/net48
fi

# The work folder: the service's settings name their folders and files relative to it (see App.config).
cd "$work"
mkdir -p forms logs designer "C:/inetpub/wwwroot/Workflow/Web/bin" web/actions web/forms service
cp -r "$bin"/. service/
sed -i -e "s/Database=workflow;/Database=$db;/" -e "s/:8380\//:$web_port\//" \
    -e "s/\"SmtpPort\" value=\"8325\"/\"SmtpPort\" value=\"$smtp_port\"/" service/WFLHTMLCONVERTOR.exe.config
# IECapt.exe, started as designer\IECapt.exe (WFCompilerPath's folder) and as C:\inetpub\wwwroot\Workflow\Web\bin\IECapt.exe:
# Mono first looks the program up under its name as written (backslashes and all), then runs it with the backslashes
# turned into slashes, so the stand-in is reachable under both spellings.
for exe in 'designer\IECapt.exe' 'C:\inetpub\wwwroot\Workflow\Web\bin\IECapt.exe'; do
    ln -sf "$root/stubs/IECapt.exe" "$exe"
    ln -sf "$root/stubs/IECapt.exe" "${exe//\\//}"
done
# Blank placeholders for the approve and reject images, drawn by the renderer stand-in.
"$root/stubs/IECapt.exe" --out=approve.png
"$root/stubs/IECapt.exe" --out=reject.png
# What the web site answers when no file names the workflow or the form (see stubs/website.py).
[ -f web/actions/default.txt ] || echo -n 'True,False,Approve#Reject' > web/actions/default.txt
[ -f web/forms/default.html ] || echo '<html><head><title>Workflow form</title></head><body><h3>Workflow form</h3></body></html>' > web/forms/default.html

python=python3
"$python" -c 'import smtpd' 2>/dev/null || python=/usr/bin/python3    # smtpd is gone from Python 3.12 on
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
if [ "${SMTP_STANDIN:-1}" != 0 ]; then
    "$python" -u -W ignore -m smtpd -n -c DebuggingServer "127.0.0.1:$smtp_port" >> smtp.log 2>&1 & pids+=($!)
fi
"$python" "$root/stubs/website.py" "$web_port" "$work/web" >> website.log 2>&1 & pids+=($!)
for port in "$smtp_port" "$web_port"; do
    for i in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
done

echo "WFLHTMLCONVERTOR: database $db, SMTP 127.0.0.1:$smtp_port, web site 127.0.0.1:$web_port, work folder $work"
mono-service -d:"$work" -l:"$work/WFLHTMLCONVERTOR.lock" --no-daemon "$work/service/WFLHTMLCONVERTOR.exe" & pids+=($!)
wait "${pids[-1]}"
