#!/bin/sh
# Stand-in for the game's server: makes its self-signed HTTPS certificate (127.0.0.1 and localhost) once, puts the
# .pfx where the server reads it and trusts the .crt on this machine (update-ca-certificates), so that .NET's
# HttpWebRequest / HttpClient and the WebSocket client accept it (the client allows SslPolicyErrors.None only).
set -e
dir="${XDG_DATA_HOME:-$HOME/.local/share}/bcr-gameserver"
mkdir -p "$dir"
if [ ! -f "$dir/server.pfx" ]; then
	openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=BCR stand-in game server" \
		-addext "subjectAltName=IP:127.0.0.1,DNS:localhost" -addext "basicConstraints=critical,CA:TRUE" \
		-addext "keyUsage=critical,digitalSignature,keyEncipherment,keyCertSign" -addext "extendedKeyUsage=serverAuth" \
		-keyout "$dir/server.key" -out "$dir/server.crt" 2>/dev/null
	openssl pkcs12 -export -inkey "$dir/server.key" -in "$dir/server.crt" -out "$dir/server.pfx" -passout pass:
	chmod 600 "$dir/server.key" "$dir/server.pfx"
fi
sudo=""; [ "$(id -u)" -eq 0 ] || sudo=sudo
$sudo cp "$dir/server.crt" /usr/local/share/ca-certificates/bcr-gameserver.crt
$sudo update-ca-certificates >/dev/null 2>&1
echo "certificate: $dir/server.pfx (trusted: /usr/local/share/ca-certificates/bcr-gameserver.crt)"
