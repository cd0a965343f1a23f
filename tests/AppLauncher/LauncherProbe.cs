using System;
using System.Collections.Generic;
using AppLauncher;
using AppLauncherCommonInterfaceInfrastructure;
using Dispatcher_Queue;
using DispatcherShared;
using LoggerLayer;
using ProcessMonitorLibrary.ProcessMonitorComponent;

namespace Dispatcher.Tests.AppLauncher
{
    /// <summary>
    /// Runs the launcher's code inside a LauncherInstall's domain and keeps the codes the process
    /// monitor hands to the launcher.
    /// </summary>
    public class LauncherProbe : MarshalByRefObject, IUIInterface
    {
        private readonly List<int> _codes = new List<int>();

        public int[] Codes
        {
            get { lock (_codes) { return _codes.ToArray(); } }
        }

        public void postLoggertNotification(eLogMesssageType MsgType, string transactionID, string strLogMessage)
        {
        }

        private void Receive(CUIParams cuiParams)
        {
            lock (_codes)
            {
                _codes.Add(cuiParams.Code);
            }
        }

        public void PrepareDatabase()
        {
            new DataBaseInitializer(Helper.CurrentPath, new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.AppLauncherLogger), false));
        }

        /// <summary>
        /// Starts the process monitor with the PTT server side as its component; returns the
        /// launcher's queue address.
        /// </summary>
        public string StartMonitor()
        {
            ProcessMonitor.Initialize(this, null);
            ProcessMonitor.postAsyncEvent += Receive;
            ProcessMonitor.AddComponent(new ComponentDetail(Helper.CDEWrapper_ServiceName, Helper.CDEWrapperPath, Helper.CDEWrapper_DisplayName,
                                        new List<string>() { "d" }, new List<QueueType>() { QueueType.CDEWrapperInput }));
            ProcessMonitor.StartAllComponents();
            ProcessMonitor.StartMonitoringComponents();
            return ProcessMonitor.Address;
        }

        public void StopMonitor()
        {
            ProcessMonitor.StopMonitoringComponents(true);
            ProcessMonitor.StopAllComponents();
            ProcessMonitor.UnInitializeDispatcherComponents();
        }
    }
}
