using System;
using Npgsql;
using DispatcherShared;

namespace DBUpgrade
{
    /// <summary>
    /// What the upgrade steps return to DBUpgrade when choosing how to treat one dictionary.
    /// </summary>
    public enum ExecutionSequence { ExecuteCurrent, NewDictionary, GotoNextDictionary }

    /// <summary>
    /// DbRestore &lt;version&gt;: creates or repairs DispatchConsoleUTF and runs the upgrade steps, then
    /// reports the schema version. Exit code 0 when the database stands at the version asked for.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            DatabaseEngine engine = new DatabaseEngine();
            try
            {
                engine.ReadRegistry();
                engine.CheckDBExists();
                using (NpgsqlConnection connection = new NpgsqlConnection(SharedProperties.PGConnectionString))
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\"=@name", connection))
                {
                    command.Parameters.AddWithValue("@name", "DBSCHEMAVERSION");
                    connection.Open();
                    string version = Convert.ToString(command.ExecuteScalar());
                    Console.WriteLine("DBSchema version {0}", version);
                    return args.Length == 0 || args[0] == version ? 0 : 1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Database setup failed: " + ex.Message);
                return 1;
            }
            finally
            {
                engine.DisposeObjects();
            }
        }
    }
}
