#!/usr/bin/env bash
# Checks that the shipped Welrera.Retail.Client/assets/BFRetailInit.db is what BFRetailInit.sql makes:
# the same schema and the same rows (the seed rows). Exits non-zero when they differ.
set -e
cd "$(dirname "$0")/.."
sql=Welrera.Retail.Client/assets/BFRetailInit.sql
db=Welrera.Retail.Client/assets/BFRetailInit.db
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT

sqlite3 "$tmp/fresh.db" < "$sql"

describe() {
    sqlite3 "$1" .schema
    for t in $(sqlite3 "$1" "select name from sqlite_master where type='table' order by name"); do
        echo "-- $t"
        sqlite3 "$1" "select * from $t order by 1"
    done
}

describe "$tmp/fresh.db" > "$tmp/fresh.txt"
describe "$db" > "$tmp/shipped.txt"
if ! diff -u "$tmp/shipped.txt" "$tmp/fresh.txt"; then
    echo "$db differs from $sql: rebuild it with: sqlite3 $db < $sql (after deleting the old file)" >&2
    exit 1
fi
echo "BFRetailInit.db agrees with BFRetailInit.sql"
