/*
 * Reads dispatcher settings from a database through either the Npgsql or the ODBC provider. The
 * constructor builds a connection and command of the chosen provider type and binds them together.
 * GetSettings opens the connection and queries the DispatcherSettings rows named MAPVERSION and
 * CURRENTAPPLICATIONVERSION. It returns them as a name-to-value dictionary and closes the
 * connection afterwards, even on failure. Each instance keeps one connection and one command and
 * reuses them across calls.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using System.Data;
using System.Data.Odbc;

namespace DispatchValidator
{
    public class DBLayer
    {
        private string _connString;
        private System.Data.Common.DbConnection _connection;
        private System.Data.Common.DbCommand _command;
        private DBConnectionTypes _dbConnectionTypes;

        /// <summary>
        /// The connection string is not checked here; a bad one fails only when GetSettings opens
        /// the connection.
        /// </summary>
        public DBLayer(string connectionString,DBConnectionTypes dbConnectionTypes)
        {
            try
            {
                _connString = connectionString;
                _dbConnectionTypes = dbConnectionTypes;
                _connection = GetConnection();
                _connection.ConnectionString = _connString;
                _command = GetCommand();
                _command.Connection = _connection;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// For an enum value outside the two cases this returns null, and the constructor then
        /// fails when it assigns ConnectionString.
        /// </summary>
        private System.Data.Common.DbConnection GetConnection()
        {
            System.Data.Common.DbConnection con = null;
            switch (_dbConnectionTypes)
            {
                case DBConnectionTypes.NpgSQL:
                    con = new NpgsqlConnection();
                    break;
                case DBConnectionTypes.ODBC:
                    con = new OdbcConnection();
                    break;
            }            
            return con;
        }

        private System.Data.Common.DbCommand GetCommand()
        {
            System.Data.Common.DbCommand cmd = null;
            switch (_dbConnectionTypes)
            {
                case DBConnectionTypes.NpgSQL:
                    cmd = new NpgsqlCommand();
                    break;
                case DBConnectionTypes.ODBC:
                    cmd = new OdbcCommand();
                    break;
            }
            return cmd;
        }

        private void OpenConnection()
        {
            // The connection is opened only from Closed, so a call made while the connection is
            // already open reuses it.
            if (_connection.State == ConnectionState.Closed)
            {
                _connection.Open();
            }
        }

        private void CloseConnection()
        {
            // Closing only when not Closed makes this step harmless after a failed open.
            if (_connection.State != ConnectionState.Closed)
            {
                _connection.Close();
            }
        }

        private System.Data.Common.DbDataReader GetDispatcherConfiguration()
        { 
            System.Data.Common.DbDataReader dataReader = null;
            // The names are double-quoted because PostgreSQL folds unquoted identifiers to lower
            // case, which would miss the mixed-case table and columns.
            _command.CommandText = @"SELECT * FROM ""DispatcherSettings"" WHERE ""ParamName"" IN ('MAPVERSION', 'CURRENTAPPLICATIONVERSION');";
            dataReader = _command.ExecuteReader();
            return dataReader;
        }
          

        public Dictionary<string, string> GetSettings()
        {
            Dictionary<string, string> settingsList = new Dictionary<string, string>();
            try
            {
                OpenConnection();
                using (System.Data.Common.DbDataReader dataReader = GetDispatcherConfiguration())
                {
                    if (dataReader != null || dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            string key = dataReader["ParamName"].ToString();
                            string value = dataReader["ParamValue"].ToString();
                            // Dictionary.Add throws on a repeated ParamName, so two rows with the
                            // same name fail the whole call.
                            settingsList.Add(key, value);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseConnection();
            }
            return settingsList;
        }
    }
}
