/*
 * Receives Core Audio endpoint notifications through NAudio's IMMNotificationClient. It turns each
 * device addition, removal, state change and default-device change into a parameterless
 * DeviceChangeEvent, logging entry, the device ID and exit around each one. Property value changes
 * are ignored. The event carries no details, so handlers see only that some change occurred.
 */
using System;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;

namespace DeviceMonitor
{
    class NotificationClientImplementation : IMMNotificationClient
    {
        public delegate void DeviceDelegate();

        /// <summary>
        /// Raised directly from the callbacks, so a handler has to be attached before the client
        /// starts receiving notifications.
        /// </summary>
        public event DeviceDelegate DeviceChangeEvent;
        

        public void OnDefaultDeviceChanged(DataFlow dataFlow, Role deviceRole, string defaultDeviceId)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDefaultDeviceChanged::: Enter.",false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, String.Format("DeviceID: {0}  DeviceType: {1}", defaultDeviceId, dataFlow.ToString()), false);
            DeviceChangeEvent();
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDefaultDeviceChanged ::: Exit.", false);
        }

        public void OnDeviceAdded(string deviceId)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDeviceAdded::: Enter.", false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, String.Format("DeviceID: {0} Added", deviceId), false);
            DeviceChangeEvent();
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDeviceAdded ::: Exit.", false);
        }

        public void OnDeviceRemoved(string deviceId)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDeviceRemoved::: Enter.", false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, String.Format("DeviceID: {0} Removed", deviceId), false);
            DeviceChangeEvent();
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDeviceRemoved ::: Exit.", false);
        }

        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDeviceStateChanged::: Enter.", false);
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, String.Format("DeviceID: {0} Device State: {1}", deviceId, newState), false);
            DeviceChangeEvent();
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, "NotificationClientImplementation --> OnDeviceStateChanged ::: Exit.", false);
        }

        /// <summary>
        /// Left empty, so property changes never raise DeviceChangeEvent.
        /// </summary>
        public void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey)
        {
        }

        public NotificationClientImplementation()
        {
            // Windows Vista is version 6.0, and the Core Audio notification interface does not
            // exist on earlier versions, so construction fails there with NotSupportedException.
            if (Environment.OSVersion.Version.Major < 6)
            {
                throw new NotSupportedException("This functionality is only supported on Windows Vista or newer.");
            }
        }
    }
}
