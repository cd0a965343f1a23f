/*
 * Selects which ADO.NET provider DBLayer builds: Npgsql or ODBC.
 */
namespace DispatchValidator
{
    public enum DBConnectionTypes
    {
        NpgSQL,
        ODBC
    }
}
