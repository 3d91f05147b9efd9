#!/bin/bash
# Starts MariaDB on 127.0.0.1 (as root, when it is not running yet) and loads examples/shop.sql.
set -euo pipefail
cd "$(dirname "$0")"
if ! mariadb-admin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql /run/mysqld
  (mariadbd --user=mysql --bind-address=127.0.0.1 >/tmp/mariadbd.log 2>&1 &)
  for i in $(seq 1 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb < shop.sql
echo "MariaDB on 127.0.0.1:3306, database shop loaded (user codegen, password codegen)"
