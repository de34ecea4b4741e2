#!/bin/bash
# Starts notifier.exe on this machine with its stand-ins: builds it, serves stubs/server (the offer
# and update server stand-in) on 127.0.0.1:8731, runs the program under Xvfb with the switches
# given, and stops the server and the screen when the program ends, and so has any notifier that it
# restarted (after a self-update): each inherits the pipe to cat, which ends when the last one does.
#   stubs/start.sh                 plain start; also -startup, -neweventtrigger, -createschedule
#   NOTIFIER_UPDATE_FILE=FILE stubs/start.sh
#                                  the server offers FILE as a newer notifier (version 1.0.0.1)
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
out=$root/notifier/bin/Debug/net48
dotnet build "$root/notifier/notifier.csproj" -nologo -v q >/dev/null

serve=$root/stubs/server
if [ -n "$NOTIFIER_UPDATE_FILE" ]; then
    serve=$(mktemp -d)
    cp "$root"/stubs/server/* "$serve"
    cp "$NOTIFIER_UPDATE_FILE" "$serve/notifier_update.exe"
    cat > "$serve/ntfrupdate.ini" <<INI
[application]
program_version=1.0.0.1
program_url=http://127.0.0.1:8731/notifier_update.exe
program_size=$(stat -c %s "$serve/notifier_update.exe")
hash=$(sha1sum "$serve/notifier_update.exe" | cut -d' ' -f1)
open_browser=0
is_mandatory=0
nst=0
INI
fi

python3 -m http.server 8731 --bind 127.0.0.1 --directory "$serve" &
server=$!
trap 'kill $server' EXIT
sleep 1
cd "$out"
MONO_BROWSER_ENGINE=webkit MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" \
    bash -c 'mono notifier.exe "$@" | cat' notifier "$@"
