#!/usr/bin/env bash
# The start command: builds the example, starts the cloud stand-in on 127.0.0.1 and runs the host
# stand-in on the current display. Without arguments it opens the monitor window; otherwise it
# calls the ISalutePersonale method named by the first argument with the others and prints the
# answer. The cloud stops when the host ends.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
port="${HEALTHBOOK_PORT:-8765}"
signin_port="${HEALTHBOOK_SIGNIN_PORT:-8766}"
export MONO_IOMAP=all

dotnet build "$root/stubs/Host" -nologo -v q >&2
dotnet build "$root/stubs/CloudServer" -nologo -v q >&2
certificate="$(bash "$root/stubs/certs.sh")"

cloud="$root/stubs/CloudServer/bin/Debug/net48"
mono "$cloud/CloudServer.exe" "$cloud/data.json" "$port" "$certificate" "$signin_port" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.2
done

export HEALTHBOOK_CLOUD="http://127.0.0.1:$port" HEALTHBOOK_SIGNIN="localhost:$signin_port"
cd "$root/stubs/Host/bin/Debug/net48"
mono Millennium.Millegpi.exe "$@"
