/*
 * Tracks attached game controllers by product name and relays their connection, removal and button
 * events to subscribers. It builds on UsbEventGen: Initialilize registers USB notifications and
 * creates the name lists, and the overridden arrival and removal hooks rescan DirectInput's
 * attached game controllers. On arrival, each product not yet announced gets a JoyStickEventGen on
 * its own background thread, which calls back JoyStickButtonPressed and JoyStickButtonReleased. On
 * removal, names missing from the new scan raise OnJoyStickRemoved. SetResourceManager and
 * Initialilize must run before any device notification, since every handler logs through
 * _uiInterface and uses the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX.DirectInput;
using System.Collections;
using System.Windows.Forms;
using Microsoft.DirectX;
using System.Threading;
using DeviceMonitor;
using System.Reflection;
using Dispatcher.Exception;
using DravaVel;
namespace DispatcherUI
{
    public class JoyStickManager : UsbEventGen
    {
        private string[] systemJoysticks;
        /// <summary>
        /// Overwritten by every scan with the last Device created; each JoyStickEventGen keeps its
        /// own reference.
        /// </summary>
        private Microsoft.DirectX.DirectInput.Device joystickDevice = null;
        /// <summary>
        /// Product names from the latest scan; appended to on arrival and replaced wholesale by
        /// each removal scan.
        /// </summary>
        List<string> listOfCurrentlyConnectedDevice;
        /// <summary>
        /// Names whose connected event has been raised and not yet followed by a removal; it blocks
        /// a second connected event and any removal event for a name never announced.
        /// </summary>
        List<string> ListOfDeviceAttached;
        /// <summary>
        /// Passed as the window handle to every SetCooperativeLevel call; nothing in this class
        /// assigns it.
        /// </summary>
        private IntPtr hWnd = IntPtr.Zero;
        /// <summary>
        /// One shared instance for connect and remove events; its fields are overwritten before
        /// each raise.
        /// </summary>
        private JoyStickDeviceArg EventArg;

        public delegate void StartEventHandler(Object sender, JoyStickDeviceArg e);
        
        /// <summary>
        /// Event to be posted when new joystick device is added to this system
        /// </summary>
        public event StartEventHandler OnJoyStickConnected;

        /// <summary>
        /// Event to be posted when joystick dvice is removed from the system
        /// </summary>
        public event StartEventHandler OnJoyStickRemoved;

        /// <summary>
        /// Event to be posted when joystick device button pressed
        /// </summary>
        public event StartEventHandler OnJoyStickButtonPressed;

        /// <summary>
        /// Event to be posted when joystick device button released
        /// </summary>
        public event JoyStickManager.StartEventHandler OnJoyStickButtonReleased;

        /// <summary>
        /// Set through SetResourceManager; JoyStickEventGen also logs through it.
        /// </summary>
        public IUIInterface  _uiInterface;

        public JoyStickManager()
        {          
        }

        /// <summary>
        /// Called to Initialilizes the USB device notification
        /// </summary>
        public void Initialilize()
        {
            RegisterUSBEvents();
            // The lists start empty, so the first arrival scan treats every attached controller as
            // new.
            EventArg = new JoyStickDeviceArg();
            listOfCurrentlyConnectedDevice = new List<string>();
            ListOfDeviceAttached = new List<string>();
        }

        /// <summary>
        /// A raise with no subscribers is skipped by the null check.
        /// </summary>
        protected virtual void OnJoyStickDeviceConnected(JoyStickDeviceArg e)
        {
            if (OnJoyStickConnected != null)
                OnJoyStickConnected(this, e);
        }

        protected virtual void OnJoyStickDeviceRemoved(JoyStickDeviceArg e)
        {
            if (OnJoyStickRemoved != null)
                OnJoyStickRemoved(this, e);
        }

        public virtual void OnJoyStickDeviceButtonPressed(JoyStickDeviceArg e)
        {
            if (OnJoyStickButtonPressed != null)
                OnJoyStickButtonPressed(this, e);
        }

        public virtual void OnJoyStickDeviceButtonReleased(JoyStickDeviceArg e)
        {
            if (OnJoyStickButtonReleased != null)
                OnJoyStickButtonReleased(this, e);
        }

        /// <summary>
        /// Called from JoyStickEventGen threads, so subscribers run on that background thread
        /// rather than the UI thread.
        /// </summary>
        public void JoyStickButtonPressed(JoyStickDeviceArg e)
        {
            OnJoyStickDeviceButtonPressed(e);
        }

        public void JoyStickButtonReleased(JoyStickDeviceArg e)
        {
            OnJoyStickDeviceButtonReleased(e);
        }

        /// <summary>
        /// Stores the logging interface and always returns 0.
        /// </summary>
        public int SetResourceManager(IUIInterface tUIInterface)
        {
            _uiInterface = tUIInterface;
            return 0;
        }

        /// <summary>
        /// Any USB arrival triggers a full rescan; exceptions are logged and shown in a modeless
        /// window instead of reaching the caller.
        /// </summary>
        protected override void OnDeviceArrived(EventArgs args)
        {
            try
            {
                _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                LoadConnectedJoyStickDevice();
     

                _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Modeless);
            }
        }

        /// <summary>
        /// Any USB removal triggers a full rescan, with the same exception handling as arrival.
        /// </summary>
        protected override void OnDeviceRemoved(EventArgs args)
        {
            try
            {
                _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                HandleJoyStickDeviceRemove();
              
                _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Modeless);
            }
        }

        /// <summary>
        /// Diffs the previous name list against a fresh scan: with previous [A, B] and current [A],
        /// Except yields B, and B raises a removal only if it was announced. Except is a set
        /// difference, so two controllers sharing a product name count as one.
        /// </summary>
        private void HandleJoyStickDeviceRemove()
        {
            //Detect if device is disconnected and fire event
            List<string> currentDevice = new List<string>();
            DeviceList joyStickListTemp = Manager.GetDevices(DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly);

            if (joyStickListTemp.Count > 0)
            {
                systemJoysticks = new string[joyStickListTemp.Count];
         
                foreach (DeviceInstance instance in joyStickListTemp)
                {
                    // A Device is opened for each attached instance only to read its product name.
                    joystickDevice = new Microsoft.DirectX.DirectInput.Device(instance.InstanceGuid);
                    joystickDevice.SetCooperativeLevel(hWnd, CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Background);
                    currentDevice.Add(joystickDevice.DeviceInformation.ProductName);
                }
            }
        
            IEnumerable<string> result = listOfCurrentlyConnectedDevice.Except(currentDevice);
            foreach (var r in result)
            {
                if (ListOfDeviceAttached.Contains(r))
                {
                    ListOfDeviceAttached.Remove(r);

                    EventArg.DeviceName = r;
                    EventArg.VID_PID = null;
                    EventArg.deviceState = JoyStickDeviceArg.DeviceState.UnPlugged;

                    _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : DEVICE REMOVE DETECTED ::" + r + "   " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    OnJoyStickDeviceRemoved(EventArg);
                }
            }

            //Move to new list
            listOfCurrentlyConnectedDevice = currentDevice;
        }

        /// <summary>
        /// Called to load all connected joystick device to the system during start up
        /// </summary>
        public void LoadConnectedJoyStickDevice()
        {
            // Controllers are matched by product name, so a second controller sharing an announced
            // name gets no event thread or connected event.
            DeviceList joyStickListTemp = Manager.GetDevices(DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly);   
       
            if (joyStickListTemp.Count > 0)
            {
                foreach (DeviceInstance instance in joyStickListTemp)
                {
                    joystickDevice = new Microsoft.DirectX.DirectInput.Device(instance.InstanceGuid);
                    if (!ListOfDeviceAttached.Contains(joystickDevice.DeviceInformation.ProductName))
                    {
                        // NonExclusive lets other applications read the device too, and Background
                        // keeps input flowing when this application's window is not in the
                        // foreground.
                        joystickDevice.SetCooperativeLevel(hWnd, CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Background);
                        
                        JoyStickEventGen joyStickEventGen = new JoyStickEventGen(this, joystickDevice);
                        Thread eventThread = new Thread(new ThreadStart(joyStickEventGen.startDeviceEventThread));
                        // A background thread does not keep the process alive at exit.
                        eventThread.IsBackground = true;
                        eventThread.Start();
                        listOfCurrentlyConnectedDevice.Add(joystickDevice.DeviceInformation.ProductName);
                     
                        //Notify the added device
                        if (!ListOfDeviceAttached.Contains(joystickDevice.DeviceInformation.ProductName))
                        {
                            ListOfDeviceAttached.Add(joystickDevice.DeviceInformation.ProductName);
                            EventArg.DeviceName = joystickDevice.DeviceInformation.ProductName;
                            EventArg.VID_PID = joystickDevice.Properties.TypeName;
                            EventArg.deviceState = JoyStickDeviceArg.DeviceState.Plugged;

                            _uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : DEVICE CONNECTED ::" + joystickDevice.DeviceInformation.ProductName + "   " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                            // Raised after the name is recorded in ListOfDeviceAttached.
                            OnJoyStickDeviceConnected(EventArg);
                        }
                    }
                }
            }
        }
    }
}
