using System;
using System.IO;
using System.Linq;
using AppLauncherCommonInterfaceInfrastructure;
using Dispatcher_Queue;
using DispatcherShared;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Dispatcher.Tests.Reporting
{
    /// <summary>ReportGenerator.exe run as its launcher runs it, over the test database.</summary>
    [Collection("Reports")]
    public class ReportGeneratorTests : IDisposable
    {
        private readonly ReportDatabase _database;
        private readonly Disp_QueueWrapper _launcher;

        /// <summary>The launcher's receiver, whose address the launcher saves for the programs it starts.</summary>
        public ReportGeneratorTests(ReportDatabase database)
        {
            _database = database;
            // The queue is made first, so its address exists when it is written into the shared
            // folder's config.
            var launcherQueue = new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeAppLauncher);
            _launcher = new Disp_QueueWrapper(launcherQueue, true);
            _database.SetLocalSetting(Helper.AppLauncherAppSettingsKey, launcherQueue.Address);
        }

        public void Dispose()
        {
            // Each test makes its own launcher queue, so this one is released first.
            _launcher.Uninitialize(true);
        }

        private int Generate(params string[] arguments)
        {
            var exe = Path.Combine(_database.Folder, "ReportGenerator.exe");
            // Every argument is quoted, so "Dispatcher One" stays one argument.
            return _database.Run("mono", "\"" + exe + "\" " + string.Join(" ", arguments.Select(a => "\"" + a + "\"")));
        }

        private static string[][] Sheet(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                var sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                // LastRowNum is zero-based, hence the + 1. Every row must exist and hold only
                // string cells.
                return Enumerable.Range(0, sheet.LastRowNum + 1)
                    .Select(i => sheet.GetRow(i).Cells.Select(c => c.StringCellValue).ToArray()).ToArray();
            }
        }

        [Fact]
        public void WritesTheCallAlertAuditAndLocationReportsOfTheRange()
        {
            var output = Path.Combine(_database.Folder, "reports");
            // Eight positional arguments. The end value 2001-03-02 23:59:59 takes in all of 2
            // March and none of 5 March.
            Assert.Equal(0, Generate("2001-03-01", "All", "Dispatcher One", "9000", output, "Excel", Path.Combine(_database.Folder, "ReportTemplates"), "2001-03-02 23:59:59"));

            // The folder names the day after the first argument: 2001-03-01 gives 03-02-2001.
            var folder = Path.Combine(output, "03-02-2001__03-02-2001");
            Assert.Equal(new[] { "Alert.xls", "Audit.xls", "Call.xls", "Location.xls" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));

            var calls = Sheet(Path.Combine(folder, "Call.xls"));
            Assert.Equal(new[] { "Call Report", "03-02-2001 _ 03-02-2001", "Dispatcher One: 9000" }, calls.Take(3).Select(r => r[0]));
            // Recording Availability is the column the generator hides.
            Assert.Equal(new[] { "Name", "Phone Number", "Type", "Direction", "Call Duration", "Time", "Delivery Report" }, calls[3]);
            // Three title rows and the header come before the data.
            Assert.Equal(new[] { "Team", "Alice" }, calls.Skip(4).Select(r => r[0]));

            Assert.Equal(new[] { "Carol", "Bob", "Alice" }, Sheet(Path.Combine(folder, "Alert.xls")).Skip(4).Select(r => r[2]));
            Assert.Equal(new[] { "Logged out", "Logged in" }, Sheet(Path.Combine(folder, "Audit.xls")).Skip(4).Select(r => r[1]));
            Assert.Equal(new[] { "Alice", "Bob", "Alice" }, Sheet(Path.Combine(folder, "Location.xls")).Skip(4).Select(r => r[0]));

            // The generator reports to the launcher address set in the constructor; this waits up
            // to 5 s.
            var log = _launcher.ReceieveMessage(5000);
            Assert.Equal(460, log.QueueMessageFormat.AppSpecific);
            Assert.Contains("Report Generator", (string)log.QueueMessageFormat.Body);
        }

        [Fact]
        public void RangeWithoutRowsWritesNoFile()
        {
            var output = Path.Combine(_database.Folder, "empty");
            Assert.Equal(0, Generate("2001-02-01", "All", "Dispatcher One", "9000", output, "Excel", Path.Combine(_database.Folder, "ReportTemplates"), "2001-02-10"));
            // The range's folder is made but stays empty.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(output, "02-02-2001__02-10-2001")));
        }

        [Fact]
        public void MissingArgumentEndsWithMinusOne()
        {
            // Only four of the eight arguments are given. The exit code -1 reaches this process as
            // 255.
            Assert.Equal(255, Generate("2001-03-01", "Alert", "Dispatcher One", "9000"));
        }
    }
}
