using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Amazon.S3;
using Amazon.S3.Model;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.Backup
{
    public class LogBackupTests
    {
        /// <summary>
        /// Reads the LogBackupAddress value from the install's local configuration. Returns null
        /// when the key is absent or the file cannot be parsed yet, so callers can poll it as a
        /// readiness signal.
        /// </summary>
        private static string LogBackupAddress(PrivateInstall install)
        {
            try
            {
                XElement add = XDocument.Load(Path.Combine(install.Folder, SharedProperties.LocalConfigurationFileName))
                    .Descendants("add").FirstOrDefault(e => (string)e.Attribute("key") == "LogBackupAddress");
                return add == null ? null : (string)add.Attribute("value");
            }
            catch (System.Xml.XmlException)
            {
                return null; // the program is saving the file right now
            }
        }

        [Fact]
        public void LogBackupRequestUploadsZipToS3AndRowEndsUploadedOrAnswersUploadFailed()
        {
            using (var install = new PrivateInstall("h_logbackup_test"))
            {
                // Keeps the backup output inside the private install folder.
                install.Setting("BACKUPPATH", Path.Combine(install.Folder, "backup"));
                // This MDN becomes the S3 key prefix checked below ("15550101/").
                install.Sql("INSERT INTO \"DispatcherInfo\" (\"DispatcherMDN\", \"DispatcherDisplayName\") VALUES ('15550101', 'Desk 2')");
                install.Start("DispatcherLogBackup.exe");
                // The address in the configuration is the sign that the started service is up. The
                // notification goes out only after it appears, allowing up to 60 seconds.
                PrivateInstall.WaitFor(() => LogBackupAddress(install) != null, 60);

                LauncherSide launcher = install.Launcher();
                launcher.NotifyLogBackupService();
                PrivateInstall.WaitFor(() => launcher.Answers.Length == 1, 60);

                // The answer is pipe-separated. Field 0 is the result code (506 here, 507 after a
                // failed upload) and field 2 is the zip's path.
                string[] answer = Assert.Single(launcher.Answers).Split('|');
                Assert.Equal("506", answer[0]);
                string zip = answer[2];
                Assert.True(File.Exists(zip));
                // Status 2 is the row's value once the upload has finished.
                Assert.Equal(2, install.Sql("SELECT \"Status\" FROM \"LogsBackup\" WHERE \"FileName\" = @p0", Path.GetFileName(zip)));
                var client = new AmazonS3Client("S3RVER", "S3RVER", new AmazonS3Config { ServiceURL = "http://127.0.0.1:4568", ForcePathStyle = true });
                var objects = client.ListObjects(new ListObjectsRequest { BucketName = "dispatchconsole-logs", Prefix = "15550101/" }).S3Objects;
                // The object must sit under the MDN prefix and have exactly the local zip's size.
                Assert.Contains(objects, o => o.Key.EndsWith("/" + Path.GetFileName(zip)) && o.Size == new FileInfo(zip).Length);

                // The launcher then records the upload in the activity log (BackupRestoreLibrary's audit row, event 41).
                launcher.CreateActivityLog(41, "Debug logs uploaded");
                Assert.Equal(41, install.Sql("SELECT \"EventID\" FROM \"AUDIT\" WHERE \"Message\" = 'Debug logs uploaded'"));

                // An S3 endpoint where nothing listens (its own dispatcher.config, read by a second start): upload failed.
                string address = LogBackupAddress(install);
                // The install's own dispatcher.config is replaced by the shipped one, with the
                // endpoint moved to port 1, where nothing listens.
                File.Delete(Path.Combine(install.Folder, "dispatcher.config"));
                File.WriteAllText(Path.Combine(install.Folder, "dispatcher.config"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dispatcher.config")).Replace("127.0.0.1:4568", "127.0.0.1:1"));
                install.Start("DispatcherLogBackup.exe");
                // Waiting for an address different from the first start's tells the second service
                // apart from the first.
                PrivateInstall.WaitFor(() => LogBackupAddress(install) != null && LogBackupAddress(install) != address, 60);
                launcher.NotifyLogBackupService();
                // The failing upload is given twice the earlier wait before its answer must
                // arrive.
                PrivateInstall.WaitFor(() => launcher.Answers.Length == 2, 120);
                Assert.StartsWith("507|", launcher.Answers[1]);
            }
        }
    }
}
