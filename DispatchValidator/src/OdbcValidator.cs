/*
 * Checks that the settings query succeeds through an ODBC data source name rather than a direct
 * Npgsql connection. The returned settings are discarded, and any failure propagates to the
 * caller.
 */
using System;
using System.ServiceProcess;
using Npgsql;
using System.Data.Common;

namespace DispatchValidator
{
    public static class OdbcValidator
    {
        public static void Validate(ComponentDetail componentDetail)
        {
            try
            {
                string connString = "DSN=PostgreSQL35W";
                DBLayer dbLayer = new DBLayer(connString, DBConnectionTypes.ODBC);
                dbLayer.GetSettings();                
            }
            catch (Exception)
            {
                throw;
            }
        }      
    }
}
