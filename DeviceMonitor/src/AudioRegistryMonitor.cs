/*
 * Process-wide singleton that turns changes under two HKLM registry keys into events for whoever
 * registered a handler. Initialize waits ten seconds and then creates a RegistryMonitor for each
 * key that exists, sending both monitors' change and error events into this class. StartMonitoring
 * and StopMonitoring start and stop those monitors and set isOperationTriggerEvent, and
 * Uninitialize stops and disposes them. Handlers may be added at any time, because each change is
 * forwarded through this class's own event. Initialize must run before StartMonitoring; before
 * that the monitor fields are null and Start does nothing.
 */
using System;
using CommonInterfaceInfrastructure;
using Dispatcher.Exception;
using System.Threading;
using Microsoft.Win32;
using System.IO;
using System.Management;

namespace DeviceMonitor
{
    /// <summary>
    /// Process-wide wrapper that watches two HKLM keys and forwards their change notices to the
    /// registered handlers.
    /// </summary>
    public class AudioRegistryMonitor
    {
        #region PrivateMebers
        /// <summary>
        /// Lock object for the lazy creation in Instance.
        /// </summary>
        static Object _singletonMutex = new Object();
        /// <summary>
        /// Raised by the two registry monitors on every change of their keys.
        /// </summary>
        private event System.EventHandler _registryMonitorEventHandler;
        /// <summary>
        /// Null until Initialize finds the multimedia audio key; every method checks it before use.
        /// </summary>
        private RegistryMonitor _mmmonitor;
        /// <summary>
        /// Null until Initialize finds the control set key; it is checked the same way as
        /// _mmmonitor.
        /// </summary>
        private RegistryMonitor _controlSetmonitor;
        /// <summary>
        /// Set by StartMonitoring and cleared by StopMonitoring.
        /// </summary>
        public bool isOperationTriggerEvent = false;

        /// <summary>
        /// The constructor is public too, so Instance always returns one shared object but does not
        /// stop callers from creating others.
        /// </summary>
        public static AudioRegistryMonitor _instance = null;
        #endregion

        #region Singleton
        ///	<summary>
        ///      Returns Singleton class instance
        /// </summary>
        public static AudioRegistryMonitor Instance
        {
            get
            {
                // The lock is taken on every read, so concurrent first calls still create only one
                // instance.
                lock (_singletonMutex)
                {
                    if (_instance == null)
                    {
                        _instance = new AudioRegistryMonitor();
                    }
                }

                return _instance;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// AudioRegistryMonitor
        /// </summary>
        public AudioRegistryMonitor()
        {
        }
        #endregion
        #region UnRegisterForEvents
        /// <summary>
        /// UnRegisterForEvents
        /// </summary>
        /// <param name="Handler"></param>
        public void UnRegisterForEvents(EventHandler Handler)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.UnRegisterForEvents() --- ENTER::", false);
            try
            {
                // Removing a handler that was never added leaves the event as it was.
                this._registryMonitorEventHandler -= Handler;
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WindowShow);
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.UnRegisterForEvents() --- EXIT::", false);
        }
        #endregion
        #region RegisterForEvents
        /// <summary>
        /// RegisterForEvents
        /// </summary>
        /// <param name="Handler"></param>
        public void RegisterForEvents(EventHandler Handler)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.RegisterForEvents() --- ENTER::", false);
            try
            {
                this._registryMonitorEventHandler += Handler;
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WindowShow);
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.RegisterForEvents() --- EXIT::", false);
        }
        #endregion


        #region Initialize
        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize()
        {
            LogHelper.InitializeLogger();
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Initialize()--- ENTER::", false);
            // Blocks the calling thread for ten seconds before the keys are opened.
            Thread.Sleep(10000);

            try
            {

                RegistryKey hklm = Registry.LocalMachine;

                // OpenSubKey takes a path relative to LocalMachine, so the hive prefix is stripped
                // here. The full path is still passed to RegistryMonitor below. These keys are
                // opened only to test that they exist; a missing key gives null, and no watcher is
                // created for it.
                RegistryKey regKeyForMM = hklm.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\MMDevices\\Audio".Replace("HKEY_LOCAL_MACHINE\\", ""));
                RegistryKey regKeyForControlSet = hklm.OpenSubKey("HKEY_LOCAL_MACHINE\\SYSTEM\\ControlSet001\\Control".Replace("HKEY_LOCAL_MACHINE\\", ""));
                if (regKeyForMM != null)
                {
                    this._mmmonitor = new RegistryMonitor("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\MMDevices\\Audio");
                    // The monitor raises this class's event, so handlers registered later are
                    // reached too.
                    this._mmmonitor.RegChanged += RegistryMonitor_RegChanged;
                    this._mmmonitor.Error += RegistryMonitor_Error;
                }

                if (regKeyForControlSet != null)
                {
                    this._controlSetmonitor = new RegistryMonitor("HKEY_LOCAL_MACHINE\\SYSTEM\\ControlSet001\\Control");
                    this._controlSetmonitor.RegChanged += RegistryMonitor_RegChanged;
                    this._controlSetmonitor.Error += RegistryMonitor_Error;
                }
            }
            catch (Exception e)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, e.Message, true);
                throw;
            }

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Initialize()--- EXIT::", false);
        }

        /// <summary>
        /// Both monitors share this forwarder, so handlers get the reporting RegistryMonitor as
        /// sender and cannot tell which key changed except through it. With no handler registered,
        /// the change is dropped.
        /// </summary>
        private void RegistryMonitor_RegChanged(object sender, EventArgs e)
        {
            if (_registryMonitorEventHandler != null)
            {
                _registryMonitorEventHandler(sender, e);
            }
        }

        /// <summary>
        /// Watcher errors are only logged, at INFO level, and nothing restarts the monitor that
        /// failed.
        /// </summary>
        private void RegistryMonitor_Error(object sender, ErrorEventArgs e)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> RegistryMonitor_Error --- ENTER::", false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, e.ToString(), false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, e.GetException().ToString(), false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> RegistryMonitor_Error --- EXIT::", false);
        }
        #endregion
        #region StopMonitoring
        /// <summary>
        /// StopMonitoring
        /// </summary>
        public void StopMonitoring()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.StopMonitoring()--- ENTER::", false);
            try
            {
                // The flag is cleared even when no monitor exists, such as when Initialize was
                // never called.
                isOperationTriggerEvent = false;
                if (this._mmmonitor != null)
                {
                    this._mmmonitor.Stop();
                }

                if (_controlSetmonitor != null)
                {
                    this._controlSetmonitor.Stop();
                }
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WindowShow);
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Initialize()--- EXIT::", false);
        }
        #endregion
        #region StartMonitoring
        /// <summary>
        /// StartMonitoring
        /// </summary>
        public void StartMonitoring()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.StartMonitoring()--- ENTER::", false);
            try
            {
                // The flag is set even when both monitors are null, so it does not show that a key
                // is actually being watched.
                isOperationTriggerEvent = true;
                if (this._mmmonitor != null)
                {
                    this._mmmonitor.Start();
                }

                if (_controlSetmonitor != null)
                {
                    this._controlSetmonitor.Start();
                }
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WindowShow);
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Initialize()--- EXIT::", false);
        }
        #endregion
        #region Uninitialize
        /// <summary>
        /// Uninitialize
        /// </summary>
        public void Uninitialize()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Uninitialize() --- ENTER::", false);

            try
            {
                // Each monitor is stopped before it is disposed. Unlike Start and Stop, a failure
                // here is logged and rethrown to the caller.
                if (this._mmmonitor != null)
                {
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

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Uninitialize() --- EXIT::", false);
        }

        #endregion
    }
}
