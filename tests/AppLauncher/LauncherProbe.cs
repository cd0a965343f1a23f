using System;
using System.Collections.Generic;
using System.Linq;
using AppLauncherCommonInterfaceInfrastructure;
using LoggerLayer;
using ProcessMonitorLibrary.ProcessMonitorComponent;

namespace Dispatcher.Tests.AppLauncher
{
    /// <summary>
    /// Runs the launcher's code inside a domain whose base folder is an installation of the suite
    /// and keeps what the process monitor hands to the launcher, as "code/subcode/upgradecode/filepath".
    /// </summary>
    public class LauncherProbe : MarshalByRefObject, IUIInterface
    {
        private readonly List<string> _notices = new List<string>();

        public string[] Notices
        {
            get { lock (_notices) { return _notices.ToArray(); } }
        }

        public int[] Codes
        {
            get { return Notices.Select(notice => int.Parse(notice.Split('/')[0])).ToArray(); }
        }

        public void postLoggertNotification(eLogMesssageType MsgType, string transactionID, string strLogMessage)
        {
            lock (_notices)
            {
                Log += strLogMessage + "\n";
            }
        }

        /// <summary>
        /// What the process monitor logged (shown when a test fails).
        /// </summary>
        public string Log { get; private set; }

        private void Receive(CUIParams cuiParams)
        {
            lock (_notices)
            {
                _notices.Add(cuiParams.Code + "/" + cuiParams.SubCode + "/" + cuiParams.UpgradeCode + "/" + cuiParams.FilePath);
            }
        }

        /// <summary>
        /// Binds the launcher's queue; returns its address.
        /// </summary>
        public string Initialize()
        {
            ProcessMonitor.Initialize(this, null);
            ProcessMonitor.postAsyncEvent += Receive;
            return ProcessMonitor.Address;
        }

        /// <summary>
        /// Prepares the launcher's database as its start does; returns the failure's message, or null.
        /// </summary>
        public string InitializeDatabase()
        {
            try
            {
                new global::AppLauncher.DataBaseInitializer(AppDomain.CurrentDomain.BaseDirectory, null);
                return null;
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
