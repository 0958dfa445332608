#!/usr/bin/env bash
# Inicia lo que necesitan las pruebas y el ejemplo en esta maquina:
# MariaDB con sql_mode=MSSQL (reemplazo de SQL Server), con el esquema y el usuario de App.config.
set -e
cd "$(dirname "$0")/.."
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb -e "SET GLOBAL sql_mode = 'MSSQL'"
mariadb < src/BaseDatos/esquema.sql
mariadb -e "CREATE USER IF NOT EXISTS 'servicios'@'localhost' IDENTIFIED BY 'servicios';
    GRANT ALL ON proyecto1.* TO 'servicios'@'localhost'; GRANT ALL ON CFG.* TO 'servicios'@'localhost';"
