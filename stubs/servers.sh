#!/usr/bin/env bash
# Starts the local servers that stand in for the cloud the game talks to, each only if it is not
# already answering, and waits until both answer:
#   DynamoDB: dynalite (stubs/dynamodb), in memory, on 127.0.0.1:8000; then creates the tables of
#             db/tables/ and the AppConfig seed item (db/AppConfig-seed.json) where missing.
#   NTP:      chrony (stubs/ntp/chrony.conf) on 127.0.0.1:12300.
# Safe to run again. Exits non-zero if a server does not answer within a minute.
# The game then needs: AWS_ENDPOINT_URL_DYNAMODB=http://127.0.0.1:8000 NTP_SERVER=127.0.0.1:12300
set -euo pipefail

root="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
endpoint=http://127.0.0.1:8000

ddb()
{
    AWS_ACCESS_KEY_ID=local AWS_SECRET_ACCESS_KEY=local AWS_DEFAULT_REGION=eu-west-1 AWS_MAX_ATTEMPTS=1 \
        aws dynamodb "$@" --endpoint-url "$endpoint" --cli-connect-timeout 1
}

ddb_answers()
{
    ddb list-tables >/dev/null 2>&1
}

ntp_answers()
{
    python3 -c '
import socket
s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
s.settimeout(1)
s.sendto(b"\x23" + 47 * b"\0", ("127.0.0.1", 12300))
assert len(s.recv(48)) == 48
' >/dev/null 2>&1
}

tables_active()
{
    local file
    for file in "$root"/db/tables/*.json; do
        [ "$(ddb describe-table --table-name "$(basename "$file" .json)" \
            --query 'Table.TableStatus' --output text 2>/dev/null)" = ACTIVE ] || return 1
    done
}

# wait_for NAME CHECK: polls CHECK until it succeeds, for at most a minute.
wait_for()
{
    local deadline=$((SECONDS + 60))
    until "$2"; do
        if [ "$SECONDS" -ge "$deadline" ]; then
            echo "servers.sh: $1 did not answer within a minute" >&2
            exit 1
        fi
        sleep 0.5
    done
    echo "servers.sh: $1 ready"
}

if ! ddb_answers; then
    if [ ! -d "$root/stubs/dynamodb/node_modules" ]; then
        (cd "$root/stubs/dynamodb" && npm ci --no-audit --no-fund)
    fi
    echo "servers.sh: starting DynamoDB (dynalite) on 127.0.0.1:8000, log /tmp/dynalite-8000.log"
    nohup node "$root/stubs/dynamodb/node_modules/dynalite/cli.js" \
        --createTableMs 0 --port 8000 --host 127.0.0.1 >/tmp/dynalite-8000.log 2>&1 &
fi

if ! ntp_answers; then
    echo "servers.sh: starting NTP (chrony) on 127.0.0.1:12300"
    # chronyd detaches itself; the config path must be absolute (it changes to / first).
    chronyd -x -f "$root/stubs/ntp/chrony.conf"
fi

wait_for DynamoDB ddb_answers
wait_for NTP ntp_answers

existing="$(ddb list-tables --query 'TableNames' --output text)"
for file in "$root"/db/tables/*.json; do
    table="$(basename "$file" .json)"
    if ! printf '%s\n' $existing | grep -qx "$table"; then
        ddb create-table --cli-input-json "file://$file" >/dev/null
        echo "servers.sh: created table $table"
    fi
done
wait_for "DynamoDB tables" tables_active

if [ "$(ddb get-item --table-name AppConfig --key "file://$root/db/AppConfig-seed.json" \
        --query 'Item.id.N' --output text)" = None ]; then
    ddb put-item --table-name AppConfig --item "file://$root/db/AppConfig-seed.json"
    echo "servers.sh: added the AppConfig seed item"
fi
