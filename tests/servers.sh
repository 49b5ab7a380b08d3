#!/usr/bin/env bash
# Database servers for the tests: MariaDB and Firebird 3 from Debian's packages, installed when
# missing, started on 127.0.0.1 when not running, each with a test database and user:
#   MariaDB:  database arp_test, user arp / arp            (tests: ARP_MYSQL)
#   Firebird: /var/lib/firebird/3.0/data/arp_test.fdb, user ARP / arp   (tests: ARP_FIREBIRD)
# Safe to run again: every step checks first. Needs root (or sudo) for apt-get and the daemons.
set -euo pipefail

SUDO=""
if [ "$(id -u)" != "0" ]; then SUDO="sudo"; fi
export DEBIAN_FRONTEND=noninteractive

FB_DB=/var/lib/firebird/3.0/data/arp_test.fdb
FB_PWFILE=/etc/firebird/3.0/SYSDBA.password

# Waits up to $2 seconds for a TCP port on 127.0.0.1.
wait_port() {
  for _ in $(seq 1 "$2"); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; then return 0; fi
    sleep 1
  done
  echo "servers.sh: nothing listens on 127.0.0.1:$1" >&2
  return 1
}

# ---- install ----------------------------------------------------------------------------------
missing=()
command -v mariadbd >/dev/null 2>&1 || [ -x /usr/sbin/mariadbd ] || missing+=(mariadb-server mariadb-client)
[ -x /usr/sbin/fbguard ] || missing+=(firebird3.0-server)
command -v isql-fb >/dev/null 2>&1 || missing+=(firebird3.0-utils)
if [ ${#missing[@]} -gt 0 ]; then
  # On a first install the SYSDBA password comes from debconf; otherwise the package picks a
  # random one. Either way it ends up in SYSDBA.password, which is read below.
  echo "firebird3.0-server shared/firebird/sysdba_password/first_install password masterkey" | $SUDO debconf-set-selections
  $SUDO apt-get update -q
  $SUDO apt-get install -y -q --no-install-recommends "${missing[@]}"
fi

# ---- MariaDB ----------------------------------------------------------------------------------
if ! (exec 3<>/dev/tcp/127.0.0.1/3306) 2>/dev/null; then
  if ! $SUDO service mariadb start >/dev/null 2>&1; then
    $SUDO mkdir -p /run/mysqld && $SUDO chown mysql:mysql /run/mysqld
    $SUDO bash -c 'nohup /usr/bin/mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &'
  fi
  wait_port 3306 60
fi
# root logs in through the unix socket; the test user works over TCP.
$SUDO mariadb -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS arp_test;
CREATE USER IF NOT EXISTS 'arp'@'localhost' IDENTIFIED BY 'arp';
CREATE USER IF NOT EXISTS 'arp'@'127.0.0.1' IDENTIFIED BY 'arp';
GRANT ALL PRIVILEGES ON arp_test.* TO 'arp'@'localhost';
GRANT ALL PRIVILEGES ON arp_test.* TO 'arp'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL

# ---- Firebird ---------------------------------------------------------------------------------
if ! (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null; then
  if ! $SUDO service firebird3.0 start >/dev/null 2>&1 || ! wait_port 3050 10 2>/dev/null; then
    $SUDO mkdir -p /run/firebird3.0 && $SUDO chown firebird:firebird /run/firebird3.0
    $SUDO runuser -u firebird -- /usr/sbin/fbguard -daemon -forever -pidfile /run/firebird3.0/fbguard.pid
  fi
  wait_port 3050 30
fi
# SYSDBA's password as the package stored it (ISC_PASSWORD="..." in SYSDBA.password).
FB_SYSPW=$($SUDO bash -c ". $FB_PWFILE; echo \"\$ISC_PASSWORD\"")
if [ -z "$FB_SYSPW" ]; then
  FB_SYSPW=$($SUDO debconf-show firebird3.0-server 2>/dev/null | sed -n 's/.*sysdba_password\/first_install: //p')
fi
isql_sys() { $SUDO isql-fb -q -user SYSDBA -password "$FB_SYSPW" "$@"; }

if [ ! -f "$FB_DB" ]; then
  echo "create database '127.0.0.1:$FB_DB' user 'SYSDBA' password '$FB_SYSPW' default character set UTF8;" | $SUDO isql-fb -q
fi
# The test user ARP (password reset on every run), who may create, change and drop tables in the
# test database.
isql_sys "127.0.0.1:$FB_DB" <<'SQL'
create or alter user ARP password 'arp';
commit;
grant create table to user ARP;
grant alter any table to user ARP;
grant drop any table to user ARP;
commit;
SQL
echo "servers.sh: MariaDB on 127.0.0.1:3306 (arp_test), Firebird on 127.0.0.1:3050 ($FB_DB)"
