/*
 * Seeds a private database with dated alerts, call logs, a recording and audit rows, then starts
 * the backup service and waits for a BackupLogs row of BackupType 3 that names the archive file.
 * It checks which rows left the live tables. It then drives the ViewArchivalData form on its own
 * STA thread, reaching its private controls and handlers through reflection, to load the archive,
 * sort, filter and export it. Last, it restores the archive with BackupRestore and counts the rows
 * that come back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchivalViewer;
using BackupRestoreLibrary;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.Backup
{
    public class ArchivalViewerTests
    {
        /// <summary>
        /// GetField with Instance does not return private fields declared on a base class, so the
        /// loop climbs BaseType until some type declares the name. If no type in the chain has it,
        /// type becomes null and the next GetField throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        private static void Live(PrivateInstall install, string sql, int daysAgo)
        {
            install.Sql(sql.Replace("@t", "(now() at time zone 'utc') - interval '" + daysAgo + " days'"));
        }

        [Fact]
        public void ArchivalMovesOldRowsToArchiveThatTheViewerShowsFiltersAndExports()
        {
            using (var install = new PrivateInstall("h_archival_test"))
            {
                string now = DateTime.UtcNow.ToString("ddMMyyyyHHmm");
                install.Setting("BACKUPPATH", Path.Combine(install.Folder, "backup"));
                install.Setting("CURRENTAPPLICATIONVERSION", "1.0.0");
                install.Setting("ARCHIVALINTERVAL", "7");
                install.Setting("BACKUPTIMEOFTHEDAY", "00");
                // LASTARCHIVALTIME lies 30 days back, well past the ARCHIVALINTERVAL of 7. The
                // backup and reporting times are set to now, in the same ddMMyyyyHHmm form.
                install.Setting("LASTARCHIVALTIME", DateTime.UtcNow.AddDays(-30).ToString("ddMMyyyyHHmm"));
                install.Setting("LASTBACKUPTIME", now);
                install.Setting("LASTREPORTINGTIME", now);
                install.Sql("INSERT INTO \"DispatcherInfo\" (\"DispatcherMDN\", \"DispatcherDisplayName\") VALUES ('tel:+15550103', 'Desk 3')");
                // Alerts 1 and 2 are 40 and 35 days old and alert 3 is one day old. After
                // archiving, only alert 3 stays live, as the count of 1 below shows.
                const string alert = "INSERT INTO \"Alerts\" (\"AlertID\", \"AlertType\", \"IsIncoming\", \"PeerMDN\", \"PeerName\", \"DispatcherID\", \"ActionStatus\", \"IsHistory\", \"AlertTimeStamp\") VALUES ";
                Live(install, alert + "(1, 1, true, 'tel:+15550201', 'Alice', 1, 3, true, @t)", 40);
                Live(install, alert + "(2, 2, false, 'tel:+15550202', 'Bob', 1, 2, true, @t)", 35);
                Live(install, alert + "(3, 1, true, 'tel:+15550203', 'Dan', 1, 3, true, @t)", 1);
                const string call = "INSERT INTO \"CallLogs\" (\"LegID\", \"DispatcherID\", \"CallTimeStamp\", \"SessionID\", \"IsIncoming\", \"PeerName\", \"PeerMDN\", \"CallDuration\", \"CallStatus\", \"CallType\", \"CallIndex\", \"GroupName\") VALUES ";
                Live(install, call + "(1, 1, @t, 's1', true, 'Alice', 'tel:+15550201', 1.5, 0, 1, 11, NULL)", 40);
                Live(install, call + "(2, 1, @t, 's2', false, 'Carol', 'tel:+15550204', 2, 0, 3, 12, 'Ops')", 39);
                // CallIndex 11 ties this recording to Alice's call log. The viewer's .wav export
                // at the end must hold exactly these bytes.
                Live(install, "INSERT INTO \"CallRecordings\" (\"CallIndex\", \"RecorderID\", \"StartTimeStamp\", \"EndTimeStamp\", \"RecordingFileName\", \"RecordingContent\") VALUES (11, 1, @t, @t, 'rec.amr', '\\x2321414d520a')", 40);
                const string audit = "INSERT INTO \"AUDIT\" (\"AuditID\", \"DispatcherID\", \"EventID\", \"Status\", \"Timestamp\", \"Message\", \"TransactionKey\", \"DispatcherUserName\") VALUES ";
                Live(install, audit + "(21, 1, 41, 'OK', @t, 'Dispatcher logged in', 0, 'desk')", 40);
                Live(install, audit + "(22, 1, 42, 'OK', @t, 'Server sync finished', 0, 'desk')", 38);

                install.StartBackupService();
                // WaitFor gives up silently after 120 s. A missing row then leaves archive null,
                // and File.Exists(null) is false, so the next assert fails.
                PrivateInstall.WaitFor(() => install.Sql("SELECT \"BackupLocation\" FROM \"BackupLogs\" WHERE \"BackupType\" = 3") != null, 120);
                string archive = (string)install.Sql("SELECT \"BackupLocation\" FROM \"BackupLogs\" WHERE \"BackupType\" = 3");
                Assert.True(File.Exists(archive));
                Assert.Equal(1L, install.Sql("SELECT count(*) FROM \"Alerts\""));
                Assert.Equal(0L, install.Sql("SELECT count(*) FROM \"CallLogs\""));
                Assert.Equal(0L, install.Sql("SELECT count(*) FROM \"AUDIT\" WHERE \"EventID\" IN (41, 42)"));

                ViewArchive(archive, Path.Combine(install.Folder, "export"));

                // Restoring the archive (RestoreDispatcher's job) puts the rows back into the live database.
                Assert.Equal(0, new BackupRestore().RestoreArchivalFile(archive, install.Database, SharedProperties.PGPassword));
                // Alerts go back to 3 and CallLogs to 2, while DispatcherInfo still has its single
                // row.
                Assert.Equal(3L, install.Sql("SELECT count(*) FROM \"Alerts\""));
                Assert.Equal(2L, install.Sql("SELECT count(*) FROM \"CallLogs\""));
                Assert.Equal(1L, install.Sql("SELECT count(*) FROM \"DispatcherInfo\""));
            }
        }

        /// <summary>
        /// The form gets a message loop on a dedicated STA thread, and every control access goes
        /// through Invoke on that thread. Steps that open a modal dialog or form are posted with
        /// BeginInvoke so the test thread stays free to answer them. The finally block closes the
        /// form, which ends Application.Run, and joins the thread.
        /// </summary>
        private static void ViewArchive(string archive, string exportFolder)
        {
            Directory.CreateDirectory(exportFolder);
            // The viewer's temporary database, named apart from other runs on this server.
            Utility.TempDbName = Path.GetFileName(Path.GetDirectoryName(exportFolder)) + "_view";
            // The connection string still names DispatchArchivalDB, so the per-run name replaces
            // it. For an export folder "/tmp/h_archival_test_1a2b3c4d/export" the name becomes
            // "h_archival_test_1a2b3c4d_view".
            Utility.strConnTempDbPGSql = Utility.strConnTempDbPGSql.Replace("DispatchArchivalDB", Utility.TempDbName);
            ViewArchivalData form = null;
            var shown = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                form = new ViewArchivalData();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.WaitOne(60000));
            // Control.Invoke runs the delegate synchronously on the UI thread and returns its
            // result. An exception thrown there reaches the test thread.
            Func<Func<object>, object> onUi = action => form.Invoke(action);
            try
            {
                onUi(() =>
                {
                    Field<TextBox>(form, "txtArchivalFilePath").Text = archive;
                    Field<TextBox>(form, "txtArchivalExportPath").Text = exportFolder;
                    Field<Button>(form, "btnViewArchivalFile").PerformClick();
                    return null;
                });
                Assert.Equal(2, onUi(() => Field<DataGridView>(form, "dgvAlertLogs").Rows.Count));
                Assert.Equal(2, onUi(() => Field<DataGridView>(form, "dgvCallLogs").Rows.Count));
                Assert.Equal(2, onUi(() => Field<DataGridView>(form, "dgvAuditLogs").Rows.Count));
                Assert.Equal("Desk 3", onUi(() => Field<TextBox>(form, "lblDispatcherNameDisplay").Text));
                Assert.Equal("15550103", onUi(() => Field<TextBox>(form, "lblMDNDisplay").Text));
                // The grids show their visible columns in the display order the viewer sets.
                Func<string, object> order = grid => onUi(() => string.Join(",", Field<DataGridView>(form, grid).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.Name)));
                Assert.Equal("DirectionImage,AlertTypeImage,PeerName,PeerMDN,AlertTimeStamp", order("dgvAlertLogs"));
                Assert.Equal("DirectionImage,CallTypeImage,DisplayName,PeerMDN,CallDuration,CallTimeStamp", order("dgvCallLogs"));
                Assert.Equal("ActionName,Message,Timestamp", order("dgvAuditLogs"));

                // A click on the Name header sorts by name (the query's ORDER BY), ascending after the newest-first start.
                Assert.Equal("Alice", onUi(() =>
                {
                    DataGridView grid = Field<DataGridView>(form, "dgvAlertLogs");
                    // The header-click handler is private, so it is invoked directly with
                    // synthetic arguments: PeerName's column index, row -1 for the header, and a
                    // single left click.
                    form.GetType().GetMethod("dgvAlertLogs_ColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[]
                        { grid, new DataGridViewCellMouseEventArgs(grid.Columns["PeerName"].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                    return grid.Rows[0].Cells["PeerName"].Value;
                }));

                // A name filter narrows the alerts to Alice; one that matches nothing leaves the grid empty.
                var alertFilter = (FilterControl)onUi(() => Field<FilterControl>(form, "filterControlAlertLogs"));
                // Returns the PeerName when exactly one row remains, and otherwise the row count.
                // So "ali" yields "Alice", which shows the match ignores case, and "nobody" yields
                // 0.
                Func<string, object> find = name => onUi(() =>
                {
                    alertFilter.txtName.Text = name;
                    alertFilter.btnFind.PerformClick();
                    DataGridView grid = Field<DataGridView>(form, "dgvAlertLogs");
                    return grid.Rows.Count == 1 ? grid.Rows[0].Cells["PeerName"].Value : (object)grid.Rows.Count;
                });
                Assert.Equal("Alice", find("ali"));
                Assert.Equal(0, find("nobody"));

                // CSV export of the alerts (after Reset): the save dialog is answered with a file in the export folder.
                string csv = Path.Combine(exportFolder, "alerts.csv");
                onUi(() => { alertFilter.btnReset.PerformClick(); return null; });
                // A synchronous Invoke would not return until the modal save dialog closed, so the
                // click is posted instead.
                form.BeginInvoke(new Action(() => alertFilter.pbExport.PerformClick()));
                Form dialog = null;
                // Polls the dialog's private "form" until it exists and is visible. Invoke still
                // works here because the modal loop keeps processing the UI thread's messages.
                PrivateInstall.WaitFor(() => (dialog = (Form)onUi(() => Field<Form>(Field<SaveFileDialog>(form, "saveFileDialog1"), "form"))) != null && (bool)onUi(() => dialog.Visible), 30);
                onUi(() =>
                {
                    SaveFileDialog save = Field<SaveFileDialog>(form, "saveFileDialog1");
                    Field<ComboBox>(save, "fileNameComboBox").Text = csv;
                    Field<Button>(save, "openSaveButton").PerformClick();
                    return null;
                });
                // Waiting for m_bReportingInProgress to clear makes sure the file is complete
                // before it is read.
                PrivateInstall.WaitFor(() => File.Exists(csv) && !(bool)onUi(() => Field<bool>(form, "m_bReportingInProgress")), 30);
                string[] lines = File.ReadAllLines(csv);
                Assert.Equal("MDN- 15550103", lines[0]);
                Assert.Equal(5, lines.Length);
                Assert.Contains(lines, l => l.Contains("\"Alice\""));
                Assert.Contains(lines, l => l.Contains("\"Bob\""));

                // Recording export: Alice's call has one recording; "Export record file" on it and Export write it,
                // converted by AmrToWaveConverter, as a .wav file into the export folder.
                onUi(() =>
                {
                    Field<TabControl>(form, "tabControlLogs").SelectedIndex = 1;
                    DataGridView calls = Field<DataGridView>(form, "dgvCallLogs");
                    // With the newest first, Carol's call (39 days) is row 0 and Alice's (40 days)
                    // is row 1. Making that row current fills dgvCallRecordings.
                    calls.CurrentCell = calls.Rows[1].Cells["DisplayName"];
                    return null;
                });
                Assert.Equal(1, onUi(() => Field<DataGridView>(form, "dgvCallRecordings").Rows.Count));
                Assert.Equal("StartTimeStamp,EndTimeStamp", order("dgvCallRecordings"));
                form.BeginInvoke(new Action(() => Field<ContextMenuStrip>(form, "contextMenuStripCallLogs").Items[0].PerformClick()));
                Form export = null;
                PrivateInstall.WaitFor(() => (export = (Form)onUi(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is ExportRecord))) != null, 30);
                form.BeginInvoke(new Action(() => Field<Button>(export, "btnExport").PerformClick()));
                PrivateInstall.WaitFor(() => Directory.GetFiles(exportFolder, "*.wav").Length == 1, 30);
                // Closes the most recently opened form, which the export leaves open.
                onUi(() => { Application.OpenForms.Cast<Form>().Last().Close(); return null; });
                Assert.Equal(new byte[] { 0x23, 0x21, 0x41, 0x4d, 0x52, 0x0a }, File.ReadAllBytes(Directory.GetFiles(exportFolder, "*.wav")[0]));
            }
            finally
            {
                // Closing the form ends Application.Run on the UI thread, so Join returns, capped
                // at 60 s.
                onUi(() => { form.Close(); return null; });
                ui.Join(60000);
            }
            // Closing the viewer drops the temporary archive database it restored into.
            Assert.Equal(0L, PrivateInstall.Scalar("postgres", "SELECT count(*) FROM pg_database WHERE datname = @p0", Utility.TempDbName));
        }
    }
}
