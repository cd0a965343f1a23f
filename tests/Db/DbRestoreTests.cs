/*
 * Checks DbRestore on the shared private cluster: its first run must build the schema at version
 * 2013 with its seed rows, a rerun must find that version and change nothing, and the engine's
 * process runner must let a psql call that writes heavily to standard error finish.
 */
using DBUpgrade;
using Xunit;

namespace Dispatcher.Tests.Db
{
    [Collection("PrivatePostgres")]
    public class DbRestoreTests
    {
        private readonly PrivatePostgres _db;

        public DbRestoreTests(PrivatePostgres db)
        {
            _db = db;
        }

        private string Snapshot()
        {
            // Joins each public column as table.column:type, each DispatcherSettings row as
            // name=value and each Actions row as EventID=ActionName, sorted and separated by '|',
            // so any schema or seed change alters the string; coalesce keeps a setting with a null
            // value from dropping out of the aggregate.
            return (string)_db.Scalar("SELECT string_agg(t, '|' ORDER BY t) FROM (SELECT table_name || '.' || column_name || ':' || data_type AS t FROM information_schema.columns WHERE table_schema = 'public'"
                + " UNION ALL SELECT \"ParamName\" || '=' || coalesce(\"ParamValue\", '') FROM \"DispatcherSettings\" UNION ALL SELECT \"EventID\" || '=' || \"ActionName\" FROM \"Actions\") s");
        }

        [Fact]
        public void FromAnEmptyServerDbRestoreCreatesTheSchemaAtVersion2013AndARerunChangesNothing()
        {
            Assert.True(_db.FirstExitCode == 0, _db.FirstOutput);
            Assert.Contains("DBSchema version 2013", _db.FirstOutput);
            Assert.Equal(19L, _db.Scalar("SELECT count(*) FROM information_schema.tables WHERE table_schema = 'public'"));
            Assert.Equal("Actions", _db.Scalar("SELECT 'Actions' FROM \"Actions\" WHERE \"EventID\" = 43 AND \"ActionName\" = 'NETWORK_OPERATIONS'"));
            Assert.Equal("/tmp/DispatchConsole/DispatcherFullBackup", _db.Scalar("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = 'BACKUPPATH'"));
            string before = Snapshot();

            string output;
            Assert.True(_db.RunDbRestore(out output) == 0, output);

            Assert.Contains("DBSchema version before upgrade 2013", output);
            Assert.Equal(before, Snapshot());
        }

        [Fact]
        public void AToolThatWritesMuchToStandardErrorRunsToItsEnd()
        {
            DatabaseEngine engine = new DatabaseEngine();
            engine._utilityName = "psql";
            // The DO block raises 10000 notices, which psql writes to standard error, so the test
            // needs RunCommand to keep reading that stream until psql exits.
            engine._command = "-h localhost -p " + _db.Port + " -U postgres -d DispatchConsoleUTF -c \"DO $$BEGIN FOR i IN 1..10000 LOOP RAISE NOTICE 'notice %', i; END LOOP; END$$\"";

            engine.RunCommand();

            Assert.Equal(0, engine._exitCode);
        }
    }
}
