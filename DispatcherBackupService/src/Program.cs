/*
 * Runs the backup service as two loops that share one BackupService instance. A background thread
 * calls RunScheduledJobs about once a minute, and the main thread waits on the dispatcher service
 * queue for manual backup requests, replying to each sender's address with the status as an int.
 * Both paths take the _running lock, so a manual backup never overlaps a scheduled pass. Each pass
 * reads the settings rows once, asks IsDue about each job from its last run time, interval and
 * hour of day, and runs Backup, Archive or GenerateReports, which write under BACKUPPATH and
 * record the run in the database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BackupRestoreLibrary;
using Dispatcher_Queue;
using DispatcherShared;

namespace DispatcherBackupService
{
    /// <summary>
    /// The backup service: answers the AppLauncher's manual backup requests (code 190) and runs the scheduled
    /// backup, archival and reports that the DispatcherSettings rows describe.
    /// </summary>
    public class BackupService
    {
        /// <summary>
        /// The scheduler thread and the request loop share this DBLayer, and every use of it runs
        /// under the _running lock, so the two never query at the same time.
        /// </summary>
        private readonly DBLayer _dbLayer = new DBLayer(SharedProperties.PGConnectionString);
        private readonly object _running = new object();

        public static void Main(string[] args)
        {
            var service = new BackupService();
            // Being a background thread, the scheduler does not keep the process alive; the next
            // pass starts 60 seconds after the previous one ends, so a long pass pushes back the
            // following ones.
            new Thread(() => { while (true) { service.RunScheduledJobs(DateTime.Now); Thread.Sleep(60000); } }) { IsBackground = true }.Start();
            var receiver = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeDispatcherService), true);
            while (true)
            {
                Disp_QueueMessage request = receiver.ReceieveMessage(-1);
                // A null message, any other AppSpecific code or a missing reply address is
                // ignored, and the loop waits again.
                if (request != null && request.QueueMessageFormat.AppSpecific == 190 && !string.IsNullOrEmpty(request.FullAddress))
                {
                    // A new sender is made for each request and aimed at the address the request
                    // came from, so the reply reaches the launcher that asked.
                    var sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeAppLauncher) { Address = request.FullAddress }, true);
                    var reply = new Disp_QueueMessage { Source = QueueType.eQueueTypeDispatcherService, Destination = QueueType.eQueueTypeAppLauncher };
                    reply.QueueMessageFormat.AppSpecific = 190;
                    // The request body is used as the target folder; the BackupSTatus result,
                    // including the raw codes 4 and 8, goes back as its integer value.
                    reply.QueueMessageFormat.Body = (int)service.ManualBackup(Convert.ToString(request.QueueMessageFormat.Body));
                    sender.SendMessage(reply);
                }
            }
        }

        /// <summary>
        /// Takes a full backup into the given folder unless the console is not activated (4) or a scheduled job is
        /// running (8). 4 and 8 are the launcher's subcodes that BackupSTatus has no name for.
        /// </summary>
        public BackupSTatus ManualBackup(string folder)
        {
            // A scheduled job holds _running while it runs (the minute's settings check only briefly).
            if (!Monitor.TryEnter(_running, 10000))
            {
                return (BackupSTatus)8;
            }
            try
            {
                if (!_dbLayer.IsDispatcherConsoleActivated())
                {
                    return (BackupSTatus)4;
                }
                // The folder is used as given, but the space check in Backup still measures
                // BACKUPPATH when that folder exists.
                return Backup(folder, _dbLayer.GetDispatcherBackUpInfoarmation());
            }
            finally
            {
                Monitor.Exit(_running);
            }
        }

        /// <summary>
        /// Runs each scheduled job whose interval (days) has passed since its LAST*TIME, once the hour of the day
        /// set for it is reached: backup and archival at BACKUPTIMEOFTHEDAY, reports at REPORTINGTIMEOFTHEDAY.
        /// </summary>
        public void RunScheduledJobs(DateTime now)
        {
            // The lock is held through backup, archival and report generation, so a manual request
            // arriving during a pass waits up to ten seconds and then gets code 8.
            lock (_running)
            {
                try
                {
                    if (!_dbLayer.IsDispatcherConsoleActivated())
                    {
                        return;
                    }
                    // Settings are read once, so all three checks see the LAST*TIME values from
                    // before this pass updated any of them.
                    Dictionary<string, string> settings = _dbLayer.GetDispatcherBackUpInfoarmation();
                    if (IsDue(settings, "LASTBACKUPTIME", "BACKUPINTERVAL", "BACKUPTIMEOFTHEDAY", now))
                    {
                        // Scheduled backups go into a Data Backup subfolder of BACKUPPATH; the
                        // returned status is not used here.
                        Backup(Path.Combine(settings["BACKUPPATH"], "Data Backup"), settings);
                    }
                    if (IsDue(settings, "LASTARCHIVALTIME", "ARCHIVALINTERVAL", "BACKUPTIMEOFTHEDAY", now))
                    {
                        // The end date is ARCHIVALINTERVAL days before now, so an interval of 30
                        // archives rows older than 30 days.
                        Archive(settings, now.AddDays(-Convert.ToInt32(settings["ARCHIVALINTERVAL"])));
                    }
                    if (IsDue(settings, "LASTREPORTINGTIME", "REPORTINTERVAL", "REPORTINGTIMEOFTHEDAY", now))
                    {
                        // The end date is the last second of yesterday, so reports cover whole
                        // past days only.
                        GenerateReports(settings, now.Date.AddSeconds(-1));
                    }
                }
                catch (Exception ex)
                {
                    // A job that did not update its last run time stays due and is tried again on
                    // the next pass a minute later.
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// A missing or unparsable last time counts as due. The stored time is read as UTC and
        /// compared as a local date, so, near UTC, a last run at noon UTC on day D with interval 7
        /// and hour 2 is due from 02:00 local on day D+7.
        /// </summary>
        private static bool IsDue(Dictionary<string, string> settings, string lastTime, string interval, string hourOfDay, DateTime now)
        {
            DateTime last;
            if (!settings.ContainsKey(lastTime) || !DateTime.TryParseExact(settings[lastTime], new[] { "ddMMyyyyHHmm", "ddMMyyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out last))
            {
                return true;
            }
            // A missing interval or hour key, or a non-numeric value, throws here, and
            // RunScheduledJobs' catch ends the pass.
            return now.Date >= last.ToLocalTime().Date.AddDays(Convert.ToInt32(settings[interval])) && now.Hour >= Convert.ToInt32(settings[hourOfDay]);
        }

        /// <summary>
        /// Checks the path, refuses when used space already meets the limit, writes a timestamped
        /// .backup file, then records it and updates the last backup time and DB version; any
        /// exception is printed and reported as BackupFailure.
        /// </summary>
        private BackupSTatus Backup(string folder, Dictionary<string, string> settings)
        {
            try
            {
                // Only the root of the path, such as the drive, has to exist; missing folders
                // below it are created next.
                if (!Directory.Exists(Path.GetPathRoot(Path.GetFullPath(folder))))
                {
                    return BackupSTatus.BackupPathInvalid;
                }
                Directory.CreateDirectory(folder);
                // BACKUPSTORAGESPACE is in megabytes: 500 gives 524,288,000 bytes.
                long limit = Convert.ToInt64(settings["BACKUPSTORAGESPACE"]) * 1024 * 1024;
                if (UsedSpace(settings["BACKUPPATH"], folder) >= limit)
                {
                    return BackupSTatus.BackupSpaceFull;
                }
                string file = Path.Combine(folder, "DispatchConsole_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss") + ".backup");
                // A non-zero return from the backup library counts as failure, and nothing is
                // recorded.
                if (new BackupRestore().TakeCompleteDBBackup(SharedProperties.PGDatabaseName, file, SharedProperties.PGPassword) != 0)
                {
                    return BackupSTatus.BackupFailure;
                }
                _dbLayer.InsertBackupInfo(Guid.NewGuid(), (int)BackupType.Database, 0, file, settings["CURRENTAPPLICATIONVERSION"]);
                _dbLayer.UpdateLastBackupTime();
                _dbLayer.UpdateDBVersion(settings["CURRENTAPPLICATIONVERSION"]);
                // Space is measured again after the new file: with a 1000 MB limit, 900 MB or more
                // used gives BackupSpaceCritical, checked in whole numbers as used*10 >= limit*9.
                return UsedSpace(settings["BACKUPPATH"], folder) * 10 >= limit * 9 ? BackupSTatus.BackupSpaceCritical : BackupSTatus.BackupSuccessful;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return BackupSTatus.BackupFailure;
            }
        }

        /// <summary>
        /// Sums every file under BACKUPPATH, including the Archival and Reports folders created
        /// there, or under the target folder when BACKUPPATH does not exist.
        /// </summary>
        private static long UsedSpace(string backupPath, string folder)
        {
            string root = Directory.Exists(backupPath) ? backupPath : folder;
            return new DirectoryInfo(root).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        /// <summary>
        /// Moves the rows older than the end date into BACKUPPATH\Archival\Archival_&lt;sequence&gt;.backup (BackupRestoreLibrary) and
        /// records it in BackupLogs as type Archival with the next sequence number.
        /// </summary>
        private void Archive(Dictionary<string, string> settings, DateTime endDate)
        {
            string folder = Path.Combine(settings["BACKUPPATH"], "Archival");
            Directory.CreateDirectory(folder);
            // The sequence goes into both the file name and the BackupLogs row, which links the
            // two.
            int sequence = _dbLayer.GetMaximumSequence() + 1;
            string fileName = "Archival_" + sequence + "_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss");
            // The end date is sent in UTC as yyyy-MM-dd HH:mm:ss, and the library gets the name
            // without extension; the record below adds .backup.
            new BackupRestore().ArchiveDB(SharedProperties.PGDatabaseName + "_archival", folder, SharedProperties.PGPassword, endDate.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"), fileName);
            _dbLayer.InsertBackupInfo(Guid.NewGuid(), (int)BackupType.Archival, sequence, Path.Combine(folder, fileName + ".backup"), settings["CURRENTAPPLICATIONVERSION"]);
            _dbLayer.UpdateLastArchivalTime();
        }

        /// <summary>
        /// Runs ReportGenerator.exe for the days after LASTREPORTINGTIME up to the end date, writing into
        /// BACKUPPATH\Reports with the templates in ReportTemplates beside the program.
        /// </summary>
        private void GenerateReports(Dictionary<string, string> settings, DateTime endDate)
        {
            // Loads DispatcherName and DispatcherMDN, which are passed to the generator below.
            _dbLayer.SetDispatcherNameMDNAndID();
            DateTime last;
            // A missing key throws, while an unparsable value leaves last at DateTime.MinValue, so
            // the reports then start from the earliest possible time.
            DateTime.TryParseExact(settings["LASTREPORTINGTIME"], new[] { "ddMMyyyyHHmm", "ddMMyyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out last);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string[] args = { last.ToString("s"), settings["SCHEDULEDREPORTTYPE"], _dbLayer.DispatcherName, _dbLayer.DispatcherMDN, Path.Combine(settings["BACKUPPATH"], "Reports"),
                settings["REPORTFORMAT"], Path.Combine(dir, "ReportTemplates"), endDate.ToString("s") };
            // Each argument is wrapped in double quotes, so paths and names with spaces stay one
            // argument.
            var start = new ProcessStartInfo(Path.Combine(dir, "ReportGenerator.exe"), string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                // The wait holds the pass, and the lock, until the generator exits; only exit code
                // 0 moves LASTREPORTINGTIME, so a failed run repeats the same range on a later
                // pass.
                process.WaitForExit();
                if (process.ExitCode == 0)
                {
                    _dbLayer.UpdateLastReportingTime(endDate);
                }
            }
        }
    }
}
