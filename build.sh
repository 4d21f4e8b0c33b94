#!/usr/bin/env bash
# ./build.sh test | example: starts MariaDB when it is not running, creates the database and its
# user, loads the schema, then builds and runs the tests, or the example under mono.
set -euo pipefail
cd "$(dirname "$0")"
mysqladmin ping --silent 2>/dev/null || service mariadb start
mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS vue;
CREATE USER IF NOT EXISTS 'vue'@'localhost' IDENTIFIED BY 'vue';
GRANT ALL ON vue.* TO 'vue'@'localhost';
SQL
mysql -uroot vue < src/Database/Schema.sql
case "${1:-}" in
  test) dotnet test tests ;;
  example) dotnet build example && mono example/bin/Debug/net48/Example.exe ;;
  *) echo "usage: ./build.sh test|example" >&2; exit 2 ;;
esac
