using System;
using Microsoft.Win32;
using System.IO;

namespace DeviceMonitor
{
    /// <summary>
    /// Process-wide wrapper that watches two HKLM keys and forwards their change notices to one
    /// registered handler.
    /// </summary>
    class AudioRegistryMonitor
    {
        #region Private Memebers 
        private static AudioRegistryMonitor instance;
        private RegistryMonitor _mmmonitor;
        private RegistryMonitor _controlSetmonitor;

        #endregion
        #region Public Methods 
        /// <summary>
        /// Created on first access; every caller shares the same monitors.
        /// </summary>
        public static AudioRegistryMonitor Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new AudioRegistryMonitor();
                }
                return instance;
            }
        }

        public event EventHandler AudioRegistryEventHandler;

        public void Initialize()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Initialize() --- ENTER::", false);

            try
            {

                RegistryKey hklm = Registry.LocalMachine;

                // OpenSubKey is relative to the HKLM handle, so the hive prefix is stripped here,
                // while RegistryMonitor below takes the full path. These keys are opened only to
                // check they exist.
                RegistryKey regKeyForMM = hklm.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\MMDevices\\Audio".Replace("HKEY_LOCAL_MACHINE\\", ""));
                RegistryKey regKeyForControlSet = hklm.OpenSubKey("HKEY_LOCAL_MACHINE\\SYSTEM\\ControlSet001\\Control".Replace("HKEY_LOCAL_MACHINE\\", ""));
                // A missing key leaves its monitor null, and every later method skips a null
                // monitor.
                if (regKeyForMM != null)
                {
                    this._mmmonitor = new RegistryMonitor("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\MMDevices\\Audio");
                    // The handler is captured as it stands now, so RegisterForEvents must run
                    // before Initialize. With no handler registered this line throws, and later
                    // registrations never reach the monitors.
                    this._mmmonitor.RegChanged += new EventHandler(AudioRegistryEventHandler);
                    this._mmmonitor.Error += RegistryMonitor_Error;
                }

                if (regKeyForControlSet != null)
                {
                    this._controlSetmonitor = new RegistryMonitor("HKEY_LOCAL_MACHINE\\SYSTEM\\ControlSet001\\Control");
                    this._controlSetmonitor.RegChanged += new EventHandler(AudioRegistryEventHandler);
                    this._controlSetmonitor.Error += RegistryMonitor_Error;
                }
            }
            catch (Exception e)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, e.Message, true);
                // Rethrown after logging so the caller still sees the failure with its stack
                // trace.
                throw;
            }

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Initialize() --- EXIT::", false);
        }

        /// <summary>
        /// Monitor errors are only logged here and are not passed on to the caller.
        /// </summary>
        private void RegistryMonitor_Error(object sender, ErrorEventArgs e)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> RegistryMonitor_Error --- ENTER::", false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, e.ToString(), false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, e.GetException().ToString(), false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> RegistryMonitor_Error --- EXIT::", false);
        }

        public void Uninitialize()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Uninitialize() --- ENTER::", false);

            try
            {
                if (this._mmmonitor != null)
                {
                    // Stopped before disposal so the watch ends before its resources are released.
                    this._mmmonitor.Stop();
                    this._mmmonitor.Dispose();
                }

                if (_controlSetmonitor != null)
                {
                    this._controlSetmonitor.Stop();
                    this._controlSetmonitor.Dispose();
                }
            }
            catch (Exception e)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, e.Message, true);
                throw;
            }

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Uninitialize() --- ENTER::", false);
        }

        public void StartMonitoring()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.StartMonitoring() --- ENTER::", false);

            try
            {
                // Does nothing if Initialize has not run or found neither key.
                if (this._mmmonitor != null)
                {
                    this._mmmonitor.Start();
                }

                if (_controlSetmonitor != null)
                {
                    this._controlSetmonitor.Start();
                }
            }
            catch (Exception e)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, e.Message, true);
                throw;
            }

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.StartMonitoring() --- EXIT::", false);
        }

        public void StopMonitoring()
        {
            try
            {
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.StopMonitoring() --- ENTER::", false);
                if (this._mmmonitor != null)
                {
                    this._mmmonitor.Stop();
                }

                if (_controlSetmonitor != null)
                {
                    this._controlSetmonitor.Stop();
                }
            }
            catch (Exception e)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, e.Message, true);
                throw;
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.StopMonitoring() --- EXIT::", false);
        }

        public void RegisterForEvents(EventHandler Handler)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.RegisterForEvents() --- ENTER::", false);
            // Assignment replaces any earlier handler, so only one subscriber is kept.
            AudioRegistryEventHandler = Handler;
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.RegisterForEvents() --- EXIT::", false);
        }
        #endregion
    }
}
