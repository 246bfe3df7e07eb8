#!/usr/bin/env bash
# Starts the backend replacement (stubs/MelbevexApi) on 127.0.0.1 and the app on the stand-in phone
# (stubs/Melbevex.Host) pointed at it; the phone reads its commands from standard input.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${MELBEVEX_PORT:-5080}"
dotnet build stubs/Melbevex.Host -v q -nologo -clp:NoSummary >&2
dotnet build stubs/MelbevexApi -v q -nologo -clp:NoSummary >&2
dotnet stubs/MelbevexApi/bin/Debug/net10.0/MelbevexApi.dll --urls "http://127.0.0.1:$PORT" >"${TMPDIR:-/tmp}/melbevex-api.log" 2>&1 &
API=$!
trap 'kill $API 2>/dev/null' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$PORT/"; do kill -0 $API 2>/dev/null || { cat "${TMPDIR:-/tmp}/melbevex-api.log" >&2; exit 1; }; sleep 0.3; done
export MELBEVEX_API_URL="http://127.0.0.1:$PORT/" MELBEVEX_CEP_URL="http://127.0.0.1:$PORT/"
dotnet stubs/Melbevex.Host/bin/Debug/net10.0/Melbevex.Host.dll "$@"
