using System;
using System.IO;
using System.Linq;
using System.Threading;
using Dispatcher_Queue;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.AppLauncher
{
    public class AppLauncherTests
    {
        [Fact]
        public void LogoutFromTheConsoleReachesTheLauncher()
        {
            using (LauncherInstall install = new LauncherInstall())
            {
                LauncherProbe probe = install.Create<LauncherProbe>();
                string address = probe.Initialize();
                Assert.Equal(address, install.Setting("DispatcherLocal.config", "AppLauncherAddress"));

                // The message is sent again every round until the probe has recorded the LOGOUT
                // code, so the launcher may get it more than once.
                Assert.True(SendToLauncher(address, "Logout", (int)MessageType.LOGOUT, 1, () => probe.Codes.Contains((int)MessageType.LOGOUT)));
            }
        }

        [Fact]
        public void UpgradeSettingsFromTheConsoleStartTheUpgradeCheck()
        {
            using (LauncherInstall install = new LauncherInstall())
            {
                LauncherProbe probe = install.Create<LauncherProbe>();
                string address = probe.Initialize();
                string serverFile = Path.Combine(install.Folder, "latest.txt");
                File.WriteAllText(serverFile, "9.9.9");

                // The body is pipe-separated as the console sends it. It has a leading 0, then the
                // file holding the server's version, then the install folder.
                Assert.True(SendToLauncher(address, "WyUpdate", 180, "0|" + serverFile + "|" + install.Folder, () => probe.Codes.Contains(180)), probe.Log);
                // Resends can bring several notices, but they must all be the same one.
                Assert.Equal("180/0/2/", probe.Notices.Distinct().Single());
            }
        }

        /// <summary>
        /// Sends a message to the launcher's queue as the console does, again until it has arrived.
        /// </summary>
        internal static bool SendToLauncher(string address, string label, int code, object body, Func<bool> arrived)
        {
            Disp_QueueWrapper console = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.LAUNCHER_INCOMING_QUEUE) { Address = address }, true);
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.Label = label;
            message.QueueMessageFormat.AppSpecific = code;
            message.QueueMessageFormat.Body = body;
            // The arrival check follows each send after a 500 ms pause. For up to 15 seconds every
            // failed check means one more send.
            return LauncherInstall.WaitUntil(() => { console.SendMessage(message); Thread.Sleep(500); return arrived(); }, 15);
        }
    }
}
