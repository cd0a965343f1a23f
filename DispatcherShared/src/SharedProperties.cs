using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using Npgsql;

namespace DispatcherShared
{
    /// <summary>
    /// Settings shared by every program of the suite. All programs run from one folder:
    /// - DispatcherLocal.config there is the local configuration (PostgreSQL values, the launcher's
    ///   queue address, map and version settings); the launcher writes into it, the others read it.
    /// - dispatcher.config there is the server configuration, downloaded by the launcher.
    /// - Resources/Resources-&lt;culture&gt;.xml there hold the strings and images.
    /// </summary>
    public static class SharedProperties
    {
        public const string LocalConfigurationFileName = "DispatcherLocal.config";
        public const string ServerConfigurationFileName = "dispatcher.config";

        private static Configuration _serverConfiguration;

        private static string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        private static Configuration OpenConfiguration(string fileName)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = Path.Combine(BaseDirectory, fileName);
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        private static string GetLocalSetting(string key)
        {
            KeyValueConfigurationElement element = LocalConfiguraion.AppSettings.Settings[key];
            return element == null ? null : element.Value;
        }

        /// <summary>
        /// The local configuration, read anew on each use so that what another program saved is seen.
        /// </summary>
        public static Configuration LocalConfiguraion
        {
            get { return OpenConfiguration(LocalConfigurationFileName); }
        }

        /// <summary>
        /// The server configuration as last loaded by SetServerConfiguration.
        /// </summary>
        public static Configuration ServerConfiguraion
        {
            get
            {
                if (_serverConfiguration == null)
                {
                    SetServerConfiguration();
                }
                return _serverConfiguration;
            }
        }

        /// <summary>
        /// (Re)loads dispatcher.config, e.g. after the launcher has downloaded it.
        /// </summary>
        public static void SetServerConfiguration()
        {
            _serverConfiguration = OpenConfiguration(ServerConfigurationFileName);
        }

        private static string PGServer
        {
            get { return GetLocalSetting("PGServer"); }
        }

        public static string PgPortNumber
        {
            get { return GetLocalSetting("PgPortNumber"); }
        }

        public static string PGDatabaseName
        {
            get { return GetLocalSetting("PGDatabaseName"); }
        }

        public static string PGPassword
        {
            get { return GetLocalSetting("PGPassword"); }
        }

        public static string PGConnectionString
        {
            get
            {
                return string.Format("Server={0};Port={1};User Id=postgres;Password={2};Database={3};",
                    PGServer, PgPortNumber, PGPassword, PGDatabaseName);
            }
        }

        /// <summary>
        /// The folder of the PostgreSQL tools (pg_ctl, pg_dump, psql, ...); null when not set.
        /// </summary>
        public static string PostgresBinPath
        {
            get { return GetLocalSetting("PostgresBinPath"); }
        }

        /// <summary>
        /// Full path of a PostgreSQL tool in PostgresBinPath: name.exe where that file is there
        /// (Windows), else the plain name.
        /// </summary>
        public static string GetPostgresTool(string utilityName)
        {
            string exe = Path.Combine(PostgresBinPath, utilityName + ".exe");
            return File.Exists(exe) ? exe : Path.Combine(PostgresBinPath, utilityName);
        }

        public static string ResourceDirectory
        {
            get { return Path.Combine(BaseDirectory, "Resources"); }
        }

        public static string DefaultResourceFile
        {
            get { return Path.Combine(ResourceDirectory, "Resources-en-US.xml"); }
        }

        /// <summary>
        /// The resource file of the language chosen in the database (DispatcherSettings LANGUAGEID,
        /// a Windows LCID; 1033 when blank). Throws NpgsqlException when the database can't be read.
        /// </summary>
        public static string ResourcePath
        {
            get
            {
                object languageId;
                using (NpgsqlConnection connection = new NpgsqlConnection(PGConnectionString))
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = @name", connection))
                {
                    command.Parameters.AddWithValue("@name", "LANGUAGEID");
                    connection.Open();
                    languageId = command.ExecuteScalar();
                }
                int lcid;
                if (languageId == null || !int.TryParse(languageId.ToString(), out lcid))
                {
                    lcid = 1033;
                }
                return Path.Combine(ResourceDirectory, "Resources-" + new CultureInfo(lcid).Name + ".xml");
            }
        }

        /// <summary>
        /// The release version of the installed suite (local setting "Version").
        /// </summary>
        public static string DispatcherVersion
        {
            get { return GetLocalSetting("Version"); }
        }

        public static string EulaFileName
        {
            get { return Path.Combine(ResourceDirectory, "EULA.rtf"); }
        }
    }
}
