using System;

namespace DeviceMonitor
{
    /// <summary>
    /// Base of the console's USB device watchers (DispatcherUI JoyStickManager): RegisterUSBEvents starts
    /// the USB arrival monitor and hands each arrival to OnDeviceArrived.
    /// </summary>
    public class UsbEventGen
    {
        private USBDeviceMonitor _usbDeviceMonitor;

        /// <summary>
        /// A monitor that cannot start is logged; the watcher then sees no arrivals.
        /// </summary>
        protected void RegisterUSBEvents()
        {
            _usbDeviceMonitor = new USBDeviceMonitor();
            _usbDeviceMonitor.OnUSBDeviceConnected += (sender, args) => OnDeviceArrived(args);
            try
            {
                _usbDeviceMonitor.StartMonitor();
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.ToString(), true);
            }
        }

        protected virtual void OnDeviceArrived(EventArgs args)
        {
        }

        protected virtual void OnDeviceRemoved(EventArgs args)
        {
        }
    }
}
