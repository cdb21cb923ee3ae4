#!/usr/bin/env bash
# Makes, when missing, the local CA and the certificate the sign-in stand-in serves HTTPS with
# (for 127.0.0.1 and localhost), and makes Mono trust the CA. The keys stay in the folder given
# (default ~/.healthbook-certs), never in git. Prints the certificate's path.
set -euo pipefail
dir="${1:-$HOME/.healthbook-certs}"
mkdir -p "$dir"
cd "$dir"
if [ ! -f server.pfx ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=HealthBook test CA" -keyout ca.key -out ca.crt 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout server.key -out server.csr 2>/dev/null
    printf 'subjectAltName=IP:127.0.0.1,DNS:127.0.0.1,DNS:localhost\nextendedKeyUsage=serverAuth\n' > server.ext
    openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 3650 -extfile server.ext -out server.crt 2>/dev/null
    openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -inkey server.key -in server.crt -out server.pfx -passout pass:
fi
cert-sync --user ca.crt >/dev/null
echo "$dir/server.pfx"
