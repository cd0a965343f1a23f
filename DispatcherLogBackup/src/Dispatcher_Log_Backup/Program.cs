/*
 * Runs the log backup program: it opens a receiving queue, saves that queue's address as
 * LogBackupAddress in the local configuration and then loops on requests. For each 440 request,
 * BackupLogs copies the known log folders into a timestamped staging folder, zips it, deletes the
 * staging copy and uploads the zip to S3 with decrypted credentials, marking its LogsBackup row as
 * Started, Zipped and then Uploaded. Reply sends the result code as AppSpecific and the zip path
 * as Body to the requester's address.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using Amazon.Runtime;
using Amezon;
using Brinetec.Zipper;
using Dispatcher_Queue;
using DispatcherShared;
using Logs;

namespace Dispatcher_Log_Backup
{
    /// <summary>
    /// The log backup program: takes "send debug logs" requests from the AppLauncher on its queue, zips the log
    /// folders, uploads the zip to S3 and answers the launcher with the result code.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Its methods open and close the shared connection themselves, except UpdateLastLogTime,
        /// which needs it open already.
        /// </summary>
        private readonly DBLayer _dbLayer = new DBLayer(SharedProperties.PGConnectionString);

        public static void Main(string[] args)
        {
            LoggerLayer.CLogger.GetLogger().InitilaizeLoggerInterface();
            var program = new Program();
            // DispatcherQueue gives eQueueTypeLoggerBackup to the logger (inproc), so requests come on a free tcp port whose address is
            // saved as LogBackupAddress in the local configuration, where the launcher reads it.
            var format = new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeAppLauncher);
            var receiver = new Disp_QueueWrapper(format, true);
            Configuration local = SharedProperties.LocalConfiguraion;
            // Removing the key first means the address from this run replaces any value saved
            // before.
            local.AppSettings.Settings.Remove("LogBackupAddress");
            local.AppSettings.Settings.Add("LogBackupAddress", format.Address);
            local.Save();
            while (true)
            {
                Disp_QueueMessage request = receiver.ReceieveMessage(-1);
                // The launcher's manual log backup request (FrmAppLauncher "Send debug logs", ProcessMonitor).
                if (request != null && request.QueueMessageFormat.AppSpecific == 440)
                {
                    string zipPath;
                    // Requests are handled one at a time on this thread, so a second request waits
                    // until the first upload finishes.
                    int code = program.BackupLogs(out zipPath);
                    Reply(request.FullAddress, code, zipPath);
                }
            }
        }

        /// <summary>
        /// Zips the log folders into BACKUPPATH\Debug Logs, uploads the zip and returns the launcher's result code:
        /// 506 uploaded, 241 console not activated, 220 credentials not readable, 230 clock too far off, 507 upload
        /// failed, 240 anything else.
        /// </summary>
        public int BackupLogs(out string zipPath)
        {
            // zipPath stays null if the run stops before the zip name is chosen, and Reply then
            // sends a null body.
            zipPath = null;
            try
            {
                _dbLayer.GetDispatcherDetails();
                // GetDispatcherDetails keeps old values when no row has an ID, so an empty value
                // here means none has been read.
                if (string.IsNullOrEmpty(_dbLayer.DispatcherId))
                {
                    return 241;
                }
                // A missing BACKUPPATH setting throws KeyNotFoundException, which ends as code
                // 240.
                string debugLogs = Path.Combine(_dbLayer.GetDispatcherLogBackUpSettings()[DBLayer.BackupPath], "Debug Logs");
                string staging = Path.Combine(debugLogs, "Logs_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss"));
                zipPath = staging + ".zip";
                // The row is stored as Started before any copying, and later steps change only its
                // Status, so a failed run leaves it at Started or Zipped.
                var info = new LogBackupInfo { Type = RequestType.Manual, Time = DateTime.UtcNow, Module = Module.All, Status = Status.Started, FileName = Path.GetFileName(zipPath) };
                _dbLayer.AddLogsBackupInfoToDB(info);

                string logsRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                foreach (string folder in new[] { ApplicationLogs.DispatchConsoleLogs, ApplicationLogs.AppLauncherLogs, ApplicationLogs.CDEWrapperLogs, ApplicationLogs.PocAppLogs, ApplicationLogs.CoreDumpLogs })
                {
                    if (Directory.Exists(Path.Combine(logsRoot, folder)))
                    {
                        foreach (string file in Directory.GetFiles(Path.Combine(logsRoot, folder), "*", SearchOption.AllDirectories))
                        {
                            // Keeps each file's path relative to its log folder under
                            // staging\folder; the +1 skips the separator after the folder path.
                            string target = Path.Combine(staging, folder, file.Substring(Path.Combine(logsRoot, folder).Length + 1));
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            File.Copy(file, target);
                        }
                    }
                }
                // Created even when no log folder exists, so the zip step always has a folder to
                // read.
                Directory.CreateDirectory(staging);
                Zipper.ZipFolder(staging, zipPath);
                // Only the zip is kept; the copied logs are removed.
                Directory.Delete(staging, true);
                info.Status = Status.Zipped;
                _dbLayer.UpdateLogsBackupStatusToDB(info);

                Configuration server = SharedProperties.ServerConfiguraion;
                AmezonS3Service s3;
                try
                {
                    // A missing key throws NullReferenceException on .Value, and bad ciphertext
                    // throws a crypto or format error; all of them give 220, and the zip stays on
                    // disk.
                    s3 = new AmezonS3Service(Crypto.Decrypt<AesManaged>(server.AppSettings.Settings["access_key"].Value),
                        Crypto.Decrypt<AesManaged>(server.AppSettings.Settings["secret_key"].Value),
                        Crypto.Decrypt<AesManaged>(server.AppSettings.Settings["bucket_name"].Value),
                        _dbLayer.DispatcherMDN, SharedProperties.DispatcherVersion);
                }
                catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is NullReferenceException)
                {
                    return 220;
                }
                try
                {
                    s3.UploadLogFile(zipPath);
                }
                catch (AmazonServiceException ex)
                {
                    // RequestTimeTooSkewed is the S3 error for a local clock too far from the
                    // server's, which gives 230; any other service error gives 507, and the row
                    // stays at Zipped.
                    return ex.ErrorCode == "RequestTimeTooSkewed" ? 230 : 507;
                }
                finally
                {
                    // Runs after a successful upload and after either failure return.
                    s3.UnInitializeAmazon();
                }
                info.Status = Status.Uploaded;
                _dbLayer.UpdateLogsBackupStatusToDB(info);
                // UpdateLastLogTime does not open the connection itself, so it is opened and
                // closed around the call.
                _dbLayer._odbcConnection.Open();
                _dbLayer.UpdateLastLogTime();
                _dbLayer._odbcConnection.Close();
                return 506;
            }
            catch (Exception)
            {
                // Any other exception, from the database, the file copies, the zip or the upload,
                // becomes 240.
                return 240;
            }
        }

        private static void Reply(string launcherAddress, int code, string zipPath)
        {
            // Without a reply address nothing is sent, but the backup has still run.
            if (string.IsNullOrEmpty(launcherAddress))
            {
                return;
            }
            var sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeAppLauncher) { Address = launcherAddress }, true);
            var message = new Disp_QueueMessage { Source = QueueType.eQueueTypeLoggerBackup, Destination = QueueType.eQueueTypeAppLauncher };
            message.QueueMessageFormat.AppSpecific = code;
            message.QueueMessageFormat.Body = zipPath;
            sender.SendMessage(message);
        }
    }
}
