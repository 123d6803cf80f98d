#!/usr/bin/env bash
# Stand-in for the LandaRo release channel, not the real one: packs a release of the version
# given (a manifest.json named "LandaRo dla Chrome" and tlo.js) into landaro-chrome.zip and
# serves it on 127.0.0.1:8080, the address that src/App.config names.
# Usage: bash stubs/kanal.sh 2.0
set -e
cd "$(mktemp -d)"
mkdir wydanie
printf '{"name": "LandaRo dla Chrome", "version": "%s"}\n' "$1" > wydanie/manifest.json
echo "// LandaRo $1" > wydanie/tlo.js
(cd wydanie && python3 -m zipfile -c ../landaro-chrome.zip manifest.json tlo.js)
exec python3 -m http.server 8080 --bind 127.0.0.1
