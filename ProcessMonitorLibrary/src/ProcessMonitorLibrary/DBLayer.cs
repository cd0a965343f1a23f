/*
 * Loads the "DispatcherSettings" table into a name-to-value dictionary with Npgsql. Each call
 * opens and disposes its own connection from the stored connection string, so calls share no
 * state.
 */
using System.Collections.Generic;
using Npgsql;

namespace ProcessMonitorLibrary.EmbeddedDatabase
{
    /// <summary>
    /// The launcher's reads of the database it prepares.
    /// </summary>
    public class DBLayer
    {
        private readonly string _connectionString;

        public DBLayer(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Every row of "DispatcherSettings" as ParamName -> ParamValue (NULL as empty string).
        /// </summary>
        public Dictionary<string, string> GetDispatchersSettingsInfoarmation()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            using (NpgsqlConnection connection = new NpgsqlConnection(_connectionString))
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT \"ParamName\", \"ParamValue\" FROM \"DispatcherSettings\"", connection))
            {
                connection.Open();
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Assigning through the indexer means a repeated ParamName keeps the last
                        // row read instead of throwing. Values of any column type become their
                        // ToString text.
                        settings[reader.GetString(0)] = reader.IsDBNull(1) ? string.Empty : reader.GetValue(1).ToString();
                    }
                }
            }
            // An empty table gives an empty dictionary, not null.
            return settings;
        }
    }
}
