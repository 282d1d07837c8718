#!/bin/sh
# Builds the stand-in for the Microsoft Access ODBC driver (access-odbc.c) and registers it in
# unixODBC under the driver name the extractors ask for. Needs unixodbc, libsqliteodbc,
# libsqlite3-dev and gcc, and root to register.
set -e
here=$(dirname "$0")
odbc=/usr/lib/$(gcc -print-multiarch)/odbc
lib=/usr/local/lib/libaccess-odbc.so
gcc -shared -fPIC -O2 -o "$lib" "$here/access-odbc.c" -DSQLITE_ODBC_DRIVER="\"$odbc/libsqlite3odbc.so\"" \
    -L"$odbc" -Wl,--no-as-needed -l:libsqlite3odbc.so -Wl,-rpath,"$odbc" -lsqlite3 -ldl
printf '[Microsoft Access Driver (*.mdb, *.accdb)]\nDescription=Access tables in SQLite files\nDriver=%s\n' "$lib" \
    | odbcinst -i -d -r
