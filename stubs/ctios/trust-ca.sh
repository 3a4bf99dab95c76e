#!/usr/bin/env bash
# Certificate of the ctiOS stand-in: makes a local CA and a localhost certificate signed by it in
# stubs/ctios/cert/ (localhost.crt, localhost.key, ca.crt; the CA's key is deleted once it has signed)
# and adds the CA to the machine's trust store (Debian: /usr/local/share/ca-certificates +
# update-ca-certificates, which .NET on Linux reads). Run as root; does nothing while both are in place.
set -euo pipefail
dir="$(cd "$(dirname "$0")" && pwd)/cert"
dest=/usr/local/share/ca-certificates/ralrarix-ctios-stub.crt
mkdir -p "$dir"
if [ ! -f "$dir/ca.crt" ] || [ ! -f "$dir/localhost.key" ] \
   || ! openssl x509 -checkend 604800 -noout -in "$dir/localhost.crt" >/dev/null 2>&1; then
  tmp="$(mktemp -d)"
  trap 'rm -rf "$tmp"' EXIT
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -keyout "$tmp/ca.key" -out "$tmp/ca.crt" \
    -subj "/CN=RALRARIX ctiOS stand-in local CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -keyout "$tmp/localhost.key" -out "$tmp/localhost.csr" -subj "/CN=localhost" 2>/dev/null
  printf '%s\n' "subjectAltName=DNS:localhost,IP:127.0.0.1,IP:::1" "basicConstraints=critical,CA:FALSE" \
    "keyUsage=critical,digitalSignature,keyEncipherment" "extendedKeyUsage=serverAuth" > "$tmp/ext"
  openssl x509 -req -in "$tmp/localhost.csr" -CA "$tmp/ca.crt" -CAkey "$tmp/ca.key" -CAcreateserial \
    -days 825 -extfile "$tmp/ext" -out "$tmp/localhost.crt" 2>/dev/null
  install -m 600 "$tmp/localhost.key" "$dir/localhost.key"
  install -m 644 "$tmp/localhost.crt" "$tmp/ca.crt" "$dir/"
fi
if ! cmp -s "$dir/ca.crt" "$dest"; then
  install -m 644 "$dir/ca.crt" "$dest"
  update-ca-certificates >/dev/null 2>&1
fi
echo "ctiOS stand-in certificate: $dir/localhost.crt (CA trusted as $dest)"
