/*
 * Watches WMI for newly created Win32_PNPEntity instances and raises OnUSBDeviceConnected with the
 * vendor and product IDs parsed from each new PnPDeviceID. StartMonitor lazily builds the
 * connection options, the root\CIMV2 scope, the query and the watcher, then attaches
 * MediaEventArrived and starts the watcher. StopMonitor stops and discards the watcher, so a later
 * StartMonitor creates a new one. Each method logs its entry and exit through LogHelper.
 */
using System;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using CommonInterfaceInfrastructure;
namespace DeviceMonitor
{
    class USBDeviceMonitor
    {
        #region DECLARATION
        /// <summary>
        /// The event is declared as a plain EventHandler but raised with a USBDeviceEvent, so a
        /// subscriber reads the IDs by casting the EventArgs.
        /// </summary>
        public event EventHandler OnUSBDeviceConnected;
        ManagementEventWatcher _managementEventWatcher;
        WqlEventQuery _wqlCreationEvent;
        ConnectionOptions _connectionOption;
        ManagementScope _managementScope;
        #endregion

        #region USB Monitor Function
        /// USB monitor function to detect USB connect to PC, 
        /// such function must be created once that mean applicaiton must able to detect device connected automatically
        public DeviceErrorCode StartMonitor()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, MethodInfo.GetCurrentMethod().Name + "--- BEGIN", false);
            if (_connectionOption == null)
            {
                _connectionOption = new ConnectionOptions();
            }
            _connectionOption.EnablePrivileges = true;
            if (_managementScope == null)
            {
                _managementScope = new ManagementScope(@"root\CIMV2", _connectionOption);
            }
            try
            {
                if (_wqlCreationEvent == null)
                {
                    // WITHIN 5 makes WMI poll every 5 seconds, so a connection can be reported up
                    // to that long after it happens. Every new PnP entity matches, not only USB
                    // ones.
                    _wqlCreationEvent = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 5 WHERE TargetInstance ISA 'Win32_PNPEntity'");
                }
                if (_managementEventWatcher == null)
                {
                    _managementEventWatcher = new ManagementEventWatcher(_managementScope, _wqlCreationEvent);
                }
                _managementEventWatcher.EventArrived += new EventArrivedEventHandler(MediaEventArrived);
                // Start returns at once, and EventArrived is raised later on a background thread.
                _managementEventWatcher.Start();
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.Message, true);
                // On failure the watcher is stopped and cleared so the next StartMonitor builds a
                // fresh one; throw; keeps the original stack trace.
                if (_managementEventWatcher != null)
                {
                    _managementEventWatcher.Stop();
                    _managementEventWatcher = null;
                }
                throw;
            }

            LogHelper.PostLoggerNotification(LogMesssageType.INFO, MethodInfo.GetCurrentMethod().Name + "--- END", false);
            return DeviceErrorCode.SUCCESS_USB_MONITOR; 
        }
        /// Stops the USB monitor started by StartMonitor
        public DeviceErrorCode StopMonitor()
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, MethodInfo.GetCurrentMethod().Name + "--- BEGIN", false);
            try
            {
                if (_managementEventWatcher != null)
                {
                    _managementEventWatcher.Stop();
                    // Only the watcher is cleared; the scope, query and options are kept for
                    // reuse.
                    _managementEventWatcher = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.Message, true);
                throw ex;
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, MethodInfo.GetCurrentMethod().Name + "--- END", false);
            return DeviceErrorCode.SUCCESS_USB_MONITOR_STOP;
        }

        /// <summary>
        /// This function dependend on sender. In here we are using "ManagementEventWatcher" to detect connnection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaEventArrived(object sender, EventArrivedEventArgs e)
        {
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, MethodInfo.GetCurrentMethod().Name + "--- BEGIN", false);
            var prop = e.NewEvent.Properties["TargetInstance"];
            if (prop != null)
            {
                var targetInstance = prop.Value as ManagementBaseObject;
                var pnpEntity_pnpDeviceId = Convert.ToString(targetInstance["PnPDeviceID"]);
                // "USB\VID_1234&PID_ABCD\5" splits into "USB\VID_1234" and "PID_ABCD\5", giving
                // vid "1234" and pid "ABCD".
                string[] pnpEntityRegValues=pnpEntity_pnpDeviceId.Split(new char[] { '&' });


                // Matching here is case-sensitive, unlike the registry parser.
                string vid = pnpEntityRegValues.Where(vendorid => ((vendorid.Contains("VID_")))).Select(vendorid => vendorid.Split(new char[] { '_' })[1]).FirstOrDefault();
                string pid = pnpEntityRegValues.Where(productid => ((productid.StartsWith("PID_")))).Select(productid => { string pidVal = productid.Split(new char[] { '_' })[1]; return pidVal.Split(new char[] { '\\' })[0]; }).FirstOrDefault();
                int vendorID_PC = 0;
                int productID_PC = 0;


                // Convert.ToInt32 returns 0 for a null string, so an entity with no VID_ or PID_
                // segment gets 0 instead of throwing; "ABCD" becomes 43981.
                productID_PC = Convert.ToInt32(pid, 16);
                vendorID_PC = Convert.ToInt32(vid, 16);

                // The event is raised only when it has a subscriber and both IDs are nonzero,
                // which drops entities lacking either ID.
                if (null != OnUSBDeviceConnected && vendorID_PC != 0 && productID_PC != 0)
                {
                    // The serial number passed is the fixed text "MI_03", not a value read from
                    // the device.
                    OnUSBDeviceConnected(this, new USBDeviceEvent(vendorID_PC, productID_PC, "MI_03"));
                }
            }
            LogHelper.PostLoggerNotification(LogMesssageType.INFO, MethodInfo.GetCurrentMethod().Name + "--- END", false);
        }
        #endregion
    }
}
