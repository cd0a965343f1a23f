using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using DispatcherShared;
using DBLayerDLL;
using HeartBeatDLL;
using LoggerLayerDLL;
using ModuleLoader;
using Xunit;

namespace Dispatcher.Tests.Infrastructure
{
    public class LoggerHeartBeatTests
    {
        private static readonly IDBlayerInterafce Settings = Peer<IDBlayerInterafce>.Settings(new Dictionary<string, string> { { "HEARTBEATPINGSEC", "4" }, { "HBCHECK", "200" } });
        /// <summary>
        /// Lazy, so the logger starts on first use and only once for every job that reads Loader.
        /// </summary>
        private static readonly Lazy<IModuleLoader> Loader = new Lazy<IModuleLoader>(StartLogger);

        private static IModuleLoader StartLogger()
        {
            IHBInterface heartBeat = CHeartBeat.GetHeartBeatInterface();
            // Only GetDBInterface and GetHeartBeatInterface are answered. Every other call returns
            // null.
            IModuleLoader loader = Peer<IModuleLoader>.Create((name, args) => name == "GetDBInterface" ? Settings : name == "GetHeartBeatInterface" ? (object)heartBeat : null);
            heartBeat.ZMQInitialization();
            // 0 is the success result expected from this logger's initialiser.
            Assert.Equal(0, ModuleQueues.Start(() => LoggerLayerDLL.CLogger.GetLogger().InitilaizeLoggerInterface(loader)));
            return loader;
        }

        private static string LogFile
        {
            // Each program writes its own file named after its app domain, under
            // Logs/DispatchConsole in the base directory.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "DispatchConsole", AppDomain.CurrentDomain.FriendlyName + ".log"); }
        }

        private static long LogLength
        {
            // A missing file counts as length 0, so the search then starts at the beginning.
            get { return File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0; }
        }

        private static string WaitForLogLine(string text, long from)
        {
            return WaitForLogLine(LogFile, text, from);
        }

        /// <summary>
        /// Waits for a line of a program's log (e.g. bin/Logs/DispatchConsole/&lt;program&gt;.log) whose decrypted text
        /// contains the given text, and returns its level column.
        /// </summary>
        internal static string WaitForLogLine(string logFile, string text, long from)
        {
            // After 30 seconds without a match this returns null, so the assert fails instead of
            // hanging.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < end)
            {
                if (File.Exists(logFile))
                {
                    string[] lines;
                    // ReadWrite sharing lets the file be opened while the logger still has it open
                    // for writing.
                    using (FileStream stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // Clamped so that a file now shorter than from is read from its end, not
                        // past it.
                        stream.Seek(Math.Min(from, stream.Length), SeekOrigin.Begin);
                        lines = reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Newest lines are checked first, so the latest match wins.
                    foreach (string line in lines.Reverse())
                    {
                        // A line is the level, one space, then the encrypted text. Splitting into
                        // two keeps the encrypted part whole.
                        string[] parts = line.TrimEnd('\r').Split(new[] { ' ' }, 2, StringSplitOptions.None);
                        string plain;
                        try
                        {
                            // A line with no second part, or one that does not decrypt, throws
                            // here and is skipped.
                            plain = Crypto.Decrypt<AesManaged>(parts[1].Trim());
                        }
                        catch (System.Exception)
                        {
                            continue;
                        }
                        if (plain.Contains(text))
                        {
                            return parts[0];
                        }
                    }
                }
                Thread.Sleep(100);
            }
            return null;
        }

        [Fact]
        public void LogLineIsWrittenEncryptedAtTheLevelOfItsType()
        {
            // A null result means the job ran without failing.
            Assert.Null(ModuleQueues.RunIsolated(typeof(LoggerHeartBeatTests), nameof(LogLineIsWrittenEncryptedAtTheLevelOfItsTypeJob)));
        }

        public static void LogLineIsWrittenEncryptedAtTheLevelOfItsTypeJob()
        {
            IModuleLoader loader = Loader.Value;
            // The offset is taken before posting, so older lines never match, and the GUIDs keep
            // the texts unique across runs.
            long from = LogLength;
            string critical = "critical line " + Guid.NewGuid();
            string info = "info line " + Guid.NewGuid();

            // LOGTYPE_CRITICAL is expected at WARN, and LOG_DEBUG at DEBUG.
            LoggerLayerDLL.CLogger.GetLogger().postLoggertNotification(eLogMesssageType.LOGTYPE_CRITICAL, "T1", critical);
            // AuditTimer, TCPClient and DispatcherUI post their own names; they land on the same levels.
            LoggerLayerDLL.CLogger.GetLogger().postLoggertNotification(eLogMesssageType.LOG_DEBUG, "T2", info);

            Assert.Equal("WARN", WaitForLogLine(critical, from));
            Assert.Equal("DEBUG", WaitForLogLine(info, from));
        }

        [Fact]
        public void RegisteredThreadThatStopsIsLoggedByTheHeartBeat()
        {
            Assert.Null(ModuleQueues.RunIsolated(typeof(LoggerHeartBeatTests), nameof(RegisteredThreadThatStopsIsLoggedByTheHeartBeatJob)));
        }

        public static void RegisteredThreadThatStopsIsLoggedByTheHeartBeatJob()
        {
            IModuleLoader loader = Loader.Value;
            IHBInterface heartBeat = loader.GetHeartBeatInterface();
            long from = LogLength;
            // 0 is the success result expected from the heartbeat's initialiser.
            Assert.Equal(0, heartBeat.InitalizeHBInterface(loader));
            string name = "Stopped worker " + Guid.NewGuid();
            // The thread has finished before it is registered, so the heartbeat finds it stopped
            // from the first check on.
            Thread worker = new Thread(() => { });
            worker.Start();
            worker.Join();

            heartBeat.RegisterThread(new ThreadMonitor(name, worker));
            heartBeat.StartProcessing();

            // A stopped thread is expected at ERROR as "<name> is not working".
            Assert.Equal("ERROR", WaitForLogLine(name + " is not working", from));
        }
    }
}
