/*
 * Stand-in for the Microsoft Access ODBC driver, which exists on Windows only.
 *
 * The extractors open "Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=<file>". Here the
 * sources are SQLite files holding the Access tables, and this library, registered in unixODBC under
 * that driver name by install.sh, hands each connection to Debian's SQLite ODBC driver: its own
 * SQLDriverConnect rewrites Dbq= to Database= and calls the driver's; every other ODBC function is
 * found in the driver, which this library is linked with. It adds YEAR() of a 'yyyy-MM-dd HH:mm:ss'
 * text to every SQLite connection. Only the ANSI entry is exported: unixODBC narrows the connection
 * string for it, so source paths must be ASCII.
 */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sqlite3.h>

typedef short SQLRETURN;
typedef short SQLSMALLINT;
typedef unsigned short SQLUSMALLINT;
typedef unsigned char SQLCHAR;
typedef void *SQLHDBC;
typedef void *SQLHWND;
typedef SQLRETURN (*DriverConnect)(SQLHDBC, SQLHWND, SQLCHAR *, SQLSMALLINT, SQLCHAR *, SQLSMALLINT,
                                   SQLSMALLINT *, SQLUSMALLINT);

#define SQL_NTS (-3)
#define SQL_ERROR (-1)

static void year_function(sqlite3_context *context, int argc, sqlite3_value **argv)
{
    const unsigned char *text = sqlite3_value_text(argv[0]);
    if (argc != 1 || text == NULL || strlen((const char *)text) < 4)
    {
        sqlite3_result_null(context);
        return;
    }
    sqlite3_result_int(context, atoi((const char *)text));
}

static int add_year(sqlite3 *db, char **error, const void *api)
{
    (void)error;
    (void)api;
    return sqlite3_create_function(db, "YEAR", 1, SQLITE_UTF8 | SQLITE_DETERMINISTIC, NULL, year_function, NULL, NULL);
}

__attribute__((constructor)) static void access_odbc_init(void)
{
    sqlite3_auto_extension((void (*)(void))add_year);
}

SQLRETURN SQLDriverConnect(SQLHDBC hdbc, SQLHWND hwnd, SQLCHAR *in, SQLSMALLINT inLength, SQLCHAR *out,
                           SQLSMALLINT outMax, SQLSMALLINT *outLength, SQLUSMALLINT completion)
{
    static DriverConnect sqliteConnect;
    if (sqliteConnect == NULL)
    {
        void *driver = dlopen(SQLITE_ODBC_DRIVER, RTLD_NOW);
        if (driver == NULL || (sqliteConnect = (DriverConnect)dlsym(driver, "SQLDriverConnect")) == NULL)
            return SQL_ERROR;
    }

    size_t length = inLength == SQL_NTS ? strlen((const char *)in) : (size_t)inLength;
    // "Dbq=" (4 bytes) grows to "Database=" (9): three times the length and the terminator always fit.
    char *connect = malloc(length * 3 + 1);
    size_t written = 0;
    for (size_t i = 0; i < length; i++)
    {
        if ((i == 0 || in[i - 1] == ';') && length - i >= 4 && strncasecmp((const char *)in + i, "Dbq=", 4) == 0)
        {
            memcpy(connect + written, "Database=", 9);
            written += 9;
            i += 3;
        }
        else
            connect[written++] = (char)in[i];
    }
    connect[written] = '\0';

    SQLRETURN result = sqliteConnect(hdbc, hwnd, (SQLCHAR *)connect, SQL_NTS, out, outMax, outLength, completion);
    free(connect);
    return result;
}
