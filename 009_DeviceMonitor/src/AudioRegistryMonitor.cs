using System;
using CommonInterfaceInfrastructure;
using Dispatcher.Exception;
using System.Threading;

using System.Management;

namespace DeviceMonitor
{
    /// <summary>
    /// AudioRegistryMonitor
    /// </summary>
    public class AudioRegistryMonitor
    {
        #region PrivateMebers
        static Object _singletonMutex = new Object();
        /// <summary>
        /// Handlers are stored here, but nothing in this class raises the event.
        /// </summary>
        private event System.EventHandler _registryMonitorEventHandler;
        /// <summary>
        /// Set by StartMonitoring and cleared by StopMonitoring; this class never reads it.
        /// </summary>
        public bool isOperationTriggerEvent = false;

        public static AudioRegistryMonitor _instance = null;
        #endregion

        #region Singleton
        ///	<summary>
        ///      Returns Singleton class instance
        /// </summary>
        public static AudioRegistryMonitor Instance
        {
            // The lock around the null check ensures two threads cannot each create an instance.
            get
            {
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
            Thread.Sleep(10000);

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioRegistryMonitor.Initialize()--- EXIT::", false);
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
                isOperationTriggerEvent = false;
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
                isOperationTriggerEvent = true;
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
        }

        #endregion
    }
}
