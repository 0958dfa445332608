#!/usr/bin/env bash
# Inicia lo que necesitan las pruebas y el ejemplo en esta maquina:
# MariaDB con sql_mode=MSSQL (reemplazo de SQL Server), con el esquema y el usuario de App.config, y
# stubs/ServiciosExternos (reemplazo de Face++, FIMPE y CECOBAN) en las URLs de App.config.
set -e
cd "$(dirname "$0")/.."
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb -e "SET GLOBAL sql_mode = 'MSSQL'"
mariadb < src/BaseDatos/esquema.sql
mariadb -e "CREATE USER IF NOT EXISTS 'servicios'@'localhost' IDENTIFIED BY 'servicios';
    GRANT ALL ON proyecto1.* TO 'servicios'@'localhost'; GRANT ALL ON CFG.* TO 'servicios'@'localhost';"
dotnet build stubs/ServiciosExternos -o stubs/ServiciosExternos/bin/salida >/dev/null
pkill -f ServiciosExternos.exe || true
log=stubs/ServiciosExternos/bin/servicios.log
: > "$log"
nohup mono stubs/ServiciosExternos/bin/salida/ServiciosExternos.exe examples/ConsultaINE/App.config > "$log" 2>&1 &
for i in $(seq 30); do grep -q Escuchando "$log" && exit 0; sleep 1; done
cat "$log"; exit 1
