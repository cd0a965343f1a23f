/*
 * Keeps a snapshot of the audio devices reported by DirectXWrapper and tells subscribers when that
 * set changes. Initialize fetches the first list, stores it as the baseline and picks a change
 * source by OS version. Before Vista it uses the registry watcher in AudioRegistryMonitor; from
 * Vista on it uses NAudio Core Audio endpoint notifications. Both sources call
 * DeviceChangeEventHandler, which leaves a marker in a shared queue. A BackgroundWorker polls that
 * queue, refetches the devices, diffs them by DeviceID against the snapshot in CompareDevice,
 * replaces the snapshot and raises AudioDeviceEventHandler. Uninitialize cancels the worker and
 * detaches the change source, so Initialize must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CommonInterfaceInfrastructure;
using DispatcherShared;
using Dispatcher.Exception;
using System.Diagnostics;
using System.Threading;
using NAudio.CoreAudioApi;

namespace DeviceMonitor
{
    #region Audio Device Monitor

    public class AudioDeviceMonitor : IAudioDeviceMonitor, IDisposable
    {
        #region Private Members
        /// <summary>
        /// Declared as a plain EventHandler, but it is always raised with an
        /// AudioDeviceMonitorEventArgs, so subscribers must cast the args to read DeviceList and
        /// AudioDeviceOperation.
        /// </summary>
        public event System.EventHandler AudioDeviceEventHandler;

        /// <summary>
        /// Runs backGroundWorker_DoWork for the monitor's lifetime once Initialize starts it.
        /// </summary>
        private BackgroundWorker _deviceMonitorBGWorker = new BackgroundWorker();
        /// <summary>
        /// Used as a flag rather than a real queue: DeviceChangeEventHandler enqueues only when it
        /// is empty, so it holds at most one entry. The queue object is also the lock shared by
        /// that handler and the worker.
        /// </summary>
        public Queue<int> _audioDeviceMonitorQueue = new Queue<int>();
        /// <summary>
        /// Baseline for CompareDevice. It is null until Initialize creates it, and after each diff
        /// it holds the device list from the latest fetch.
        /// </summary>
        private List<AudioDeviceInfo> _existingDeviceInfoList = null;
        DirectXWrapper _directxWrapper = new DirectXWrapper();

        //To detect Device changes
        private MMDeviceEnumerator deviceEnum;
        /// <summary>
        /// Receives Core Audio endpoint callbacks on Vista and later; it is registered with
        /// deviceEnum and unregistered in Uninitialize.
        /// </summary>
        private NotificationClientImplementation notificationClient;
        #endregion

        #region constructor

        public AudioDeviceMonitor()
        {
        }
        #endregion

        #region Dipose
        /// <summary>
        /// Clean up resources.
        /// </summary>
        public void Dispose()
        {
            _deviceMonitorBGWorker.Dispose();
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "AUDIO DEVICE MONITOR IS DISPOSED.", false);
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize()
        {
            // The logger is set up first because every later step, including the error path, logs.
            LogHelper.InitializeLogger();
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Initialize()--- ENTER::", false);

            StringBuilder strbldr = new StringBuilder();
            _existingDeviceInfoList = new List<AudioDeviceInfo>();
            List<AudioDeviceInfo> _deviceList = new List<AudioDeviceInfo>();
            try
            {
                // If this fetch or anything else in the try throws, the error is logged and
                // rethrown, so the worker is never started and no Add event is raised.
                _deviceList = _directxWrapper.GetDevices();
                OperatingSystemType _OSType;
                _OSType = OsVersionHelper.GetOperatingSystem();
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "OS TYPE:::" + _OSType, false);
                // This relies on OperatingSystemType being ordered by Windows version, so that
                // anything older than Vista takes the registry path.
                if (_OSType < OperatingSystemType.WindowsVista)
                {
                    // The handler is registered before Initialize creates the watchers, so it is
                    // already in place when StartMonitoring starts them.
                    AudioRegistryMonitor.Instance.RegisterForEvents(new System.EventHandler(DeviceChangeEventHandler));
                    // This call blocks the caller for about ten seconds, because
                    // AudioRegistryMonitor.Initialize sleeps before opening its keys.
                    AudioRegistryMonitor.Instance.Initialize();
                }
                else
                {
                    deviceEnum = new MMDeviceEnumerator();
                    notificationClient = new NotificationClientImplementation();
                    notificationClient.DeviceChangeEvent += new NotificationClientImplementation.DeviceDelegate(notificationClient_DeviceChangeEvent);
                    // From here on, endpoint changes reach notificationClient_DeviceChangeEvent
                    // and then DeviceChangeEventHandler.
                    deviceEnum.RegisterEndpointNotificationCallback(notificationClient);
                }
                // Builds the baseline snapshot from the first fetch and collects one log entry per
                // device; the entries are appended with no separator between them.
                foreach (AudioDeviceInfo _myDevice in _deviceList)
                {
                    _existingDeviceInfoList.Add(_myDevice);

                    strbldr.Append("Device ID - " + _myDevice.DeviceID
                                + " : Device Name - " + _myDevice.DeviceName + " : Device Type - " + _myDevice.DeviceType + " : Device Priority ID - " + _myDevice.PriorityID +
                                " : Device Status - " + _myDevice.Status);
                }


                // DEVICE REMOVE / ADD - NOTIFICATION :: - START
                _deviceMonitorBGWorker.DoWork += new DoWorkEventHandler(backGroundWorker_DoWork);
                // Without this, the CancelAsync call in Uninitialize would throw
                // InvalidOperationException instead of setting CancellationPending.
                _deviceMonitorBGWorker.WorkerSupportsCancellation = true;
                _deviceMonitorBGWorker.RunWorkerAsync();
                //DEVICE REMOVE / ADD - NOTIFICATION :: - END

                StartMonitoring();
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "AUDIO DEVICE MONITOR INITIALIZED", false);
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, strbldr.ToString(), false);

            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                throw;
            }

            // The first Add event carries the devices exactly as GetDevices returned them, with
            // their reported Status, not a diff. It is raised after the worker has started, so a
            // change queued meanwhile may be reported shortly after.
            if (AudioDeviceEventHandler != null)
            {
                CommonInterfaceInfrastructure.AudioDeviceMonitorEventArgs _args = new AudioDeviceMonitorEventArgs();
                _args.AudioDeviceOperation = (DeviceOperation.Add);
                _args.DeviceList = _deviceList;
                AudioDeviceEventHandler(this, _args);
            }
           

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Initialize() --- EXIT::", false);
        }

        /// <summary>
        /// Adapts the parameterless NotificationClientImplementation delegate to the EventHandler
        /// signature; it runs on whatever thread delivers the endpoint callback.
        /// </summary>
        void notificationClient_DeviceChangeEvent()
        {
            DeviceChangeEventHandler(this, new EventArgs());
        }

        /// <summary>
        /// To Find status of device :: as added / removed / Active.
        /// </summary>
        /// <param name="beforeIsNull"></param>
        /// <param name="afterIsNull"></param>
        /// <returns></returns>
        private DeviceStatus GetEventType(bool beforeIsNull, bool afterIsNull)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.GetEventType() --- ENTER::", false);
            // The mapping is: absent before and present after gives Add; present before and absent
            // after gives Remove; present in both gives Change. A device present in both is
            // reported as Change even when none of its fields differ. Both absent cannot come from
            // CompareDevice, because every id comes from one of the lists, and it would fall
            // through to the default Change.
            DeviceStatus _Action = DeviceStatus.Change;

            if (beforeIsNull && afterIsNull != true)
                _Action = DeviceStatus.Add;
            else if (!beforeIsNull && afterIsNull == true)
                _Action = DeviceStatus.Remove;
            else if (!beforeIsNull && afterIsNull != true)
                _Action = DeviceStatus.Change;


            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.GetEventType() --- EXIT::", false);
            return _Action;

        }

        /// <summary>
        /// CompareDevice
        /// </summary>
        /// <param name="tempDeviceInfoList"></param>
        /// <returns></returns>
        private List<AudioDeviceInfo> CompareDevice(List<AudioDeviceInfo> tempDeviceInfoList)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.CompareDevice() --- ENTER::", false);

            Stopwatch _sWord = new Stopwatch();
            _sWord.Start();
            // ToDictionary throws ArgumentException on a repeated DeviceID in either list. That
            // throw happens before the snapshot is reset, so in the worker it is logged and the
            // old snapshot is kept.
            var beforeListById = _existingDeviceInfoList.ToDictionary(item => item.DeviceID);
            var afterListById = tempDeviceInfoList.ToDictionary(item => item.DeviceID);


            // A lazy union of the ids from both lists, evaluated once by ToList below, giving one
            // row per distinct DeviceID.
            var synced = from id in beforeListById.Keys.Union(afterListById.Keys)
                         select new { id, before = beforeListById.ContainsKey(id) ? beforeListById[id] : null, after = afterListById.ContainsKey(id) ? afterListById[id] : null };



            // Example: before {A, B}, after {B, C} gives A as Remove with A's last known details
            // from the before list, B as Change with details from the after list, and C as Add.
            // Removed devices keep their fields because after is null and the ?? falls back to
            // before.
            List<AudioDeviceInfo> _updtedDeviceList = (from audioDevice in synced
                                 select new AudioDeviceInfo
                                 {
                                     DeviceID = audioDevice.id,
                                     PriorityID = (audioDevice.after ?? audioDevice.before).PriorityID,
                                     DeviceName = (audioDevice.after ?? audioDevice.before).DeviceName,
                                     DeviceType = (audioDevice.after ?? audioDevice.before).DeviceType,
                                     Status = GetEventType(audioDevice.before == null, audioDevice.after == null),
                                     VID_PID = (audioDevice.after ?? audioDevice.before).VID_PID
                                 }).ToList();
            _sWord.Stop();
            var timeStamp1 = _sWord.ElapsedTicks;
            var timeStamp2 = _sWord.ElapsedTicks;

            //RESET :: EXISTING DEVICE :: 
            _existingDeviceInfoList.Clear();
            // The snapshot list object is kept and refilled rather than replaced, and only after
            // the diff is built, so the next diff compares against this fetch.
            _existingDeviceInfoList.AddRange(tempDeviceInfoList);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.CompareDevice() --- EXIT::", false);

            return _updtedDeviceList;
        }
        /// <summary>
        /// DoWork Event For BackGround Worker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The loop checks CancellationPending, so CancelAsync in Uninitialize ends it.
            while (!_deviceMonitorBGWorker.CancellationPending)
            {
                // Each pass is wrapped so that a failed fetch, diff or handler is logged and the
                // loop keeps running until cancellation.
                try
                {
                    bool _changePending;
                    // The lock covers only the check and clear, not the slow fetch and diff, so
                    // DeviceChangeEventHandler is never held up by a refresh.
                    lock (_audioDeviceMonitorQueue)
                    {
                        _changePending = _audioDeviceMonitorQueue.Count > 0;
                        // Clearing before the device list is fetched lets a notification that arrives
                        // during the fetch or the diff queue a fresh pass rather than being dropped.
                        _audioDeviceMonitorQueue.Clear();
                    }
                    if (_changePending)
                    {
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.backGroundWorker_DoWork() --- ITEM ENQUEUED::", false);
                        // Fetches and diffs on the worker thread; subscribers are then called on
                        // this same thread, not on the thread that reported the change.
                        List<AudioDeviceInfo> _tempDeviceList = _directxWrapper.GetDevices();

                        foreach (AudioDeviceInfo device in _tempDeviceList)
                        {
                            LogHelper.PostLoggerNotification(LogMesssageType.INFO, String.Format("List before comparison  Device ID: {0}  Device Name: {1}  Device Type: {2}  Device Status: {3}", device.DeviceID, device.DeviceName, device.DeviceType, device.Status), false);
                        }

                        AudioDeviceMonitorEventArgs _audioDevMonitorEventArgs = new AudioDeviceMonitorEventArgs();
                        _audioDevMonitorEventArgs.DeviceList = CompareDevice(_tempDeviceList);
                        foreach (AudioDeviceInfo device in _audioDevMonitorEventArgs.DeviceList)
                        {
                            LogHelper.PostLoggerNotification(LogMesssageType.INFO, String.Format("List after comparison  Device ID: {0}  Device Name: {1}  Device Type: {2} Device Status: {3}", device.DeviceID, device.DeviceName, device.DeviceType, device.Status), false);
                        }
                        // Regular marks a worker-driven diff, unlike the Add used by Initialize
                        // and Reinitialze.
                        _audioDevMonitorEventArgs.AudioDeviceOperation = DeviceOperation.Regular;

                        // Handlers run synchronously on the worker thread, so a slow handler
                        // delays the next poll.
                        AudioDeviceEventHandler(this, _audioDevMonitorEventArgs);
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, "AUDIO DEVICE COMPARED", false);
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, LogHelper.GetDeviceInfoForLog(_audioDevMonitorEventArgs.DeviceList).ToString(), false);
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.backGroundWorker_DoWork() --- ITEM ENQUEUED EXIT::", false);
                    }
                    else
                    {
                        // When nothing is queued the loop wakes every 500 ms, so a change is
                        // picked up about half a second later, plus the fetch time.
                        Thread.Sleep(500);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                }
            }
        }
        #endregion

        #region Reinitialze
        /// <summary>
        /// Reinitialze
        /// </summary>
        public void Reinitialze()
        {
            // Refetches and diffs against the snapshot, but labels the result as Add.
            // CompareDevice is called only when there is a subscriber, so with none the snapshot
            // is left unchanged. Errors are logged and shown through ExceptionManager rather than
            // rethrown.
            AudioDeviceMonitorEventArgs monitorEventArgs = new AudioDeviceMonitorEventArgs();
            try
            {
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Reinitialze() --- ENTER::", false);
                List<AudioDeviceInfo> _tempDeviceList = _directxWrapper.GetDevices();
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "AUDIO DEVICE LIST FETCHED", false);
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, LogHelper.GetDeviceInfoForLog(_tempDeviceList).ToString(), false);
                if (AudioDeviceEventHandler != null)
                {
                    monitorEventArgs.AudioDeviceOperation = (DeviceOperation.Add);
                    monitorEventArgs.DeviceList = CompareDevice(_tempDeviceList);
                    AudioDeviceEventHandler(this, monitorEventArgs);
                }
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WindowShow);
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Reinitialze() --- EXIT::", false);
        }
        #endregion

        #region Uninitialize
        /// <summary>
        /// Uninitialize
        /// </summary>
        public void Uninitialize()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Uninitialize() --- ENTER::", false);

            try
            {
                // This only requests cancellation: the loop leaves at its next check, so a pass
                // already under way still finishes and may raise the event.
                _deviceMonitorBGWorker.CancelAsync();
                _directxWrapper.Dispose();
                //To close registry monitor
                OperatingSystemType _OSType;
                _OSType = OsVersionHelper.GetOperatingSystem();

                // On Windows 7 and later the endpoint callback is unregistered, which needs
                // deviceEnum from Initialize; otherwise the registry watchers are stopped and
                // disposed.
                if (_OSType < OperatingSystemType.Windows7)
                {
                    AudioRegistryMonitor.Instance.Uninitialize();
                }
                else
                {

                    deviceEnum.UnregisterEndpointNotificationCallback(notificationClient);
                }

                AudioRegistryMonitor.Instance.Uninitialize();
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
                throw;
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Uninitialize() --- ENTER::", false);
        }
        #endregion

        #region StartMonitoring
        /// <summary>
        /// StartMonitoring
        /// </summary>
        public void StartMonitoring()
        {
            // Forwards to the registry monitor. Failures are logged and swallowed, so the caller
            // never sees them.
            try
            {
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.StartMonitoring() --- ENTER::", false);
                AudioRegistryMonitor.Instance.StartMonitoring();
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.StartMonitoring() --- EXIT::", false);
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> EXCEPTION " + ex.ToString(), false);
            }
        }
        #endregion

        #region StopMonitoring
        /// <summary>
        /// StopMonitoring
        /// </summary>
        public void StopMonitoring()
        {
            // The counterpart of StartMonitoring: it stops the registry watchers, clears their
            // flag, and swallows failures.
            try
            {
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.StopMonitoring() --- ENTER::", false);
                AudioRegistryMonitor.Instance.StopMonitoring();
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.StopMonitoring() --- EXIT::", false);
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> EXCEPTION " + ex.ToString(), false);
            }
        }
        #endregion

        #region RegisterDevice
        /// <summary>
        ///  RegisterDevice
        /// </summary>
        /// <param name="Handler"></param>
        public void RegisterForEvents(System.EventHandler Handler)
        {
            try
            {
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.RegisterForEvents() --- ENTER::", false);
                // Delegates combine, so adding the same handler twice makes it run twice per
                // event.
                AudioDeviceEventHandler += Handler;

                // A null Handler adds nothing above but throws NullReferenceException here; the
                // catch rethrows it unchanged.
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, Handler.Method.ToString(), false);
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.RegisterForEvents() --- EXIT::", false);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region UnRegisterDevice
        /// <summary>
        /// UnRegisterDevice
        /// </summary>
        /// <param name="Handler"></param>
        private void UnRegisterForEvents(System.EventHandler Handler)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Uninitialize() --- ENTER::", false);
            if (AudioDeviceEventHandler != null)
            {
                // Removes the most recently added matching delegate; removing a handler that was
                // never added leaves the event as it was.
                AudioDeviceEventHandler -= Handler;
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.Uninitialize() --- EXIT::", false);
        }
        #endregion

        #region DeviceChangeEventHandler
        /// <summary>
        /// Queues a device change so the background worker refreshes the device list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eEvent"></param>
        private void DeviceChangeEventHandler(object sender, EventArgs eEvent)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.RegistryChangeEventHandler() --- ENTER::", false);
            try
            {
                // Locks on the queue itself, the same lock the worker takes to read and clear it.
                Monitor.Enter(_audioDeviceMonitorQueue);
                // Enqueuing only into an empty queue collapses a burst of notifications into one
                // refresh pass. Example: three changes before the worker wakes leave one entry and
                // cause one fetch.
                if (_audioDeviceMonitorQueue.Count == 0)
                {
                    _audioDeviceMonitorQueue.Enqueue(1);
                }
                Monitor.Exit(_audioDeviceMonitorQueue);
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "REGISTRY CHANGED : QUEUE COUNT = " + _audioDeviceMonitorQueue.Count.ToString(), false);
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), false);
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>>> AUDIO DEVICE LOG >>> AudioDeviceMonitor.RegistryChangeEventHandler() --- EXIT::", false);
        }
        #endregion

    }
    #endregion
}
