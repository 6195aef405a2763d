#!/bin/bash
# Lays out the sample client and the sample host in the folder $1 (the program's output folder),
# creates the sample code tables in PostgreSQL and serves the host folder over HTTP on 127.0.0.1.
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$1" && pwd)
port=${PORT:-8765}

# the host: components (built from sources), code tables, lists
rm -rf "$root/host"
mkdir -p "$root/host/assemblies/ACC" "$root/host/xml"
cp -r "$here/host/code" "$root/host/"
mcs -nologo -target:library -out:"$root/host/assemblies/ACC/AccCore.dll" "$here/components/AccCore.cs"
mcs -nologo -target:exe -out:"$root/host/assemblies/ACC/AccReport.exe" "$here/components/AccReport.cs"

# the client: two systems, the older components, its SystemID.xml and local code tables
rm -rf "$root/client" "$root/TEMP" "$root/BACKUP" "$root/XML" "$root/DownloadCode" "$root/ACC"
mkdir -p "$root/client/ACC" "$root/client/PAY/TABLES" "$root/DownloadCode" "$root/ACC"
mcs -nologo -define:OLD -target:library -out:"$root/client/ACC/AccCore.dll" "$here/components/AccCore.cs"
mcs -nologo -define:OLD -target:exe -out:"$root/client/ACC/AccReport.exe" "$here/components/AccReport.cs"
cp "$root/client/ACC/AccCore.dll" "$root/client/ACC/AccReport.exe" "$root/ACC/"
cp "$here/host/code/ACC/"*.xml "$root/DownloadCode/"
cp "$here/ACC.xml" "$root/ACC.xml"
sed "s|@ROOT@|$root|g" "$here/System.ini" > "$root/System.ini"

# the client's database
pg_lsclusters -h | grep -q online || pg_ctlcluster 15 main start
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL' >/dev/null
SELECT 'CREATE ROLE codeupdate LOGIN PASSWORD ''codeupdate''' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'codeupdate')\gexec
SELECT 'CREATE DATABASE codeupdate OWNER codeupdate' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'codeupdate')\gexec
SQL
PGPASSWORD=codeupdate psql -q -h 127.0.0.1 -U codeupdate -d codeupdate -f "$here/client.sql" >/dev/null

# the host's HTTP server: an earlier run's server on this port is stopped by its process id
pidfile="${TMPDIR:-/tmp}/codeupdate-http-$port.pid"
if [ -f "$pidfile" ]; then
	pid=$(cat "$pidfile")
	kill "$pid" 2>/dev/null || true
	for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
fi
nohup python3 -m http.server "$port" --bind 127.0.0.1 --directory "$root/host" >/dev/null 2>&1 &
echo $! > "$pidfile"
for i in $(seq 50); do python3 -c "import urllib.request; urllib.request.urlopen('http://127.0.0.1:$port/')" 2>/dev/null && break; sleep 0.1; done
