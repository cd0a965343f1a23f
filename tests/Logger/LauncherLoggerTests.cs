using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Dispatcher_Queue;
using DispatcherShared;
using log4net.Appender;
using LoggerLayer;
using Xunit;

namespace Dispatcher.Tests.Logger
{
    public class LauncherLoggerTests
    {
        private static void Post(Disp_QueueWrapper sender, int level, string text)
        {
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.AppSpecific = level;
            message.QueueMessageFormat.Body = text;
            sender.SendMessage(message);
        }

        private static List<string> DecryptedLines(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                // Each result is the level column, a space, then the decrypted text. Lines without
                // a space are left out.
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(line => line.Trim().Split(new[] { ' ' }, 2))
                    .Where(parts => parts.Length == 2)
                    .Select(parts => parts[0] + " " + Crypto.Decrypt<AesManaged>(parts[1].Trim()))
                    .ToList();
            }
        }

        [Fact]
        public void LauncherLogLineIsWrittenEncryptedAtItsLevelAndUnknownLevelsAreDropped()
        {
            // The logger's BackgroundWorker never completes; started under xunit's context it would
            // keep the test run waiting for it.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                // This logger's initialiser is expected to return 1, unlike LoggerLayerDLL's 0.
                Assert.Equal(1, CLogger.GetLogger().InitilaizeLoggerInterface());
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            // AppLauncher's FrmAppLauncher posts on AppLauncherLogger; LoggerLayer receives on AUDITLOGGER_DISPATCHER_QUEUE.
            Disp_QueueWrapper sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.AppLauncherLogger), false);
            string marker = Guid.NewGuid().ToString("N");

            // Level 99 matches no log level. Single below fails if this line was written.
            Post(sender, 99, "dropped " + marker);
            Post(sender, (int)eLogMesssageType.eError, "Dispatcher UI logged out " + marker);

            // The path comes from the log4net appender named ApplicationLog, not from a fixed
            // location.
            string file = log4net.LogManager.GetRepository().GetAppenders().OfType<FileAppender>().First(a => a.Name == "ApplicationLog").File;
            List<string> lines = new List<string>();
            // Up to 100 polls of 100 ms, about 10 seconds in all.
            for (int wait = 0; wait < 100 && !lines.Any(l => l.Contains(marker)); wait++)
            {
                Thread.Sleep(100);
                lines = File.Exists(file) ? DecryptedLines(file) : lines;
            }

            string line = lines.Single(l => l.Contains(marker));
            Assert.StartsWith("ERROR ", line);
            // The decrypted text puts two spaces before the posted message.
            Assert.EndsWith("  Dispatcher UI logged out " + marker, line);
            // The marker is nowhere in the raw file, so the message was stored only in encrypted
            // form.
            Assert.DoesNotContain(marker, File.ReadAllText(file));
        }
    }
}
