/*
 * Watches one DirectInput joystick on its own thread and turns changes of its first button into
 * press and release calls on the owning JoyStickManager. The constructor fills a reusable event
 * argument with the device's product and type names, registers a wait handle that the device
 * signals on new input, and acquires the device. startDeviceEventThread then waits on that handle,
 * polls the device and compares the button with its last seen state. When the device reports it is
 * no longer attached, the loop sends a release, stops and logs its exit.
 */
using System;
using Microsoft.DirectX.DirectInput;
using Microsoft.Win32;
using System.Threading;
using DeviceMonitor;
using System.Reflection;
using System.Windows.Forms;
using Dispatcher.Exception;


namespace DispatcherUI
{
    class JoyStickEventGen
    {
        /// <summary>
        /// Supplied by the manager; this class acquires it, and unacquires it on removal or when a
        /// poll fails.
        /// </summary>
        private Microsoft.DirectX.DirectInput.Device joystickDevice = null;
        /// <summary>
        /// Only the removal branch of the loop clears this.
        /// </summary>
        private bool isThreadRunning;
        private JoystickState currentJoystickState;
        /// <summary>
        /// A single instance is reused for every callback; DeviceName and VID_PID are set once, so
        /// handlers see only deviceState and ButtonNumber change.
        /// </summary>
        private JoyStickDeviceArg EventArgs;
        /// <summary>
        /// Auto-reset, so each WaitOne consumes exactly one signal from the device.
        /// </summary>
        private AutoResetEvent ButtonPressNotifier;
        private JoyStickManager joyStickManager;
        /// <summary>
        /// Length-1 arrays: current holds the last raw state of the button, and pressed flips on
        /// each change of that state.
        /// </summary>
        private bool[] buttons = new bool[1] ;
        private bool[] current = new  bool[1];
        private bool[] pressed = new bool[1];
        public JoyStickEventGen(JoyStickManager joyStickManager, Microsoft.DirectX.DirectInput.Device joystickDevice)
        {
            this.joyStickManager = joyStickManager;
            this.joystickDevice = joystickDevice;
            this.isThreadRunning = true;
            this.joystickDevice = joystickDevice;

            EventArgs = new JoyStickDeviceArg();
            EventArgs.DeviceName = joystickDevice.DeviceInformation.ProductName;
            EventArgs.VID_PID = joystickDevice.Properties.TypeName;

            // Created already signalled, so the first WaitOne returns at once and the loop reads
            // the initial state without waiting for input.
            ButtonPressNotifier = new AutoResetEvent(true);
            // DirectInput accepts event notification only while the device is unacquired, so this
            // comes before Acquire.
            joystickDevice.SetEventNotification(ButtonPressNotifier);
            joystickDevice.Acquire();
        }

        /// <summary>
        /// Meant as a thread's entry point; it returns only after the device is detected as
        /// detached.
        /// </summary>
        public void startDeviceEventThread()
        {
            joyStickManager._uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : ENTER:: Event Thread Started" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            int i=0;
            while (isThreadRunning)
            {
                // Waits with no timeout, so the thread stays here until the device signals again.
                ButtonPressNotifier.WaitOne();
                if (joystickDevice.Caps.Attatched == true)
                {
                    try
                    {
                        joystickDevice.Poll();
                        DeviceCaps caps = joystickDevice.Caps;
                        currentJoystickState = joystickDevice.CurrentJoystickState;

                        // GetButtons gives one byte per button; a value above 127 (high bit set,
                        // e.g. 128) counts as down, and 0 counts as up.
                        byte[] push = currentJoystickState.GetButtons();
                        buttons = new bool[caps.NumberButtons ];
                        // Only index 0 is examined, matching the length-1 arrays, so events always
                        // report ButtonNumber 1.
                        for (i = 0; i < 1; i++)
                        {
                            buttons[i] = push[i] > 127;

                            // Acts only on a change, so repeated polls while the button is held
                            // raise a single press.
                            if (current[i] != buttons[i])
                            {
                                // current starts false, so the first change (up to down) sets
                                // pressed true and raises a press; the next change raises a
                                // release.
                                pressed[i] = !pressed[i];
                                current[i] = buttons[i];
                                if (pressed[i])
                                {
                                    EventArgs.deviceState = JoyStickDeviceArg.DeviceState.Pushed;
                                    EventArgs.ButtonNumber = (i + 1);
                                    joyStickManager.JoyStickButtonPressed(EventArgs);
                                    joyStickManager._uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : BUTTON 1 PRESSED DETECTED FOR ::" + joystickDevice.DeviceInformation.ProductName + "   " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                                }
                                else
                                {
                                    EventArgs.deviceState = JoyStickDeviceArg.DeviceState.Released;
                                    EventArgs.ButtonNumber = (i + 1);
                                    joyStickManager.JoyStickButtonReleased(EventArgs);
                                    joyStickManager._uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : BUTTON 1 RELEASE DETECTED FOR ::" + joystickDevice.DeviceInformation.ProductName + "   " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                                }
                            }
                        }
                    }
                    catch(System.Exception ex)
                    {
                        // Any failure in polling or dispatch unacquires the device and sends
                        // Released, so listeners do not keep the button down; the error is then
                        // shown and logged.
                        joystickDevice.Unacquire();

                        EventArgs.deviceState = JoyStickDeviceArg.DeviceState.Released;
                        joyStickManager.JoyStickButtonReleased(EventArgs);
                        ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Modeless);
                        joyStickManager._uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_ERROR, ex.ToString());
                        try
                        {
                            // Reacquire so the device signals input again; the next input wakes the loop.
                            joystickDevice.Acquire();
                        }
                        catch (System.Exception acquireEx)
                        {
                            // A failed reacquire is only logged; the loop goes back to waiting.
                            joyStickManager._uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_ERROR, acquireEx.ToString());
                        }
                  
                    }
                }
                else
                {
                    // Ends the loop after this pass; Released is sent so a button held at unplug
                    // does not stay pressed for listeners, with ButtonNumber left at its last
                    // value.
                    isThreadRunning = false;
                    joystickDevice.Unacquire();
                    EventArgs.deviceState = JoyStickDeviceArg.DeviceState.Released;
                    joyStickManager.JoyStickButtonReleased(EventArgs);
                    joyStickManager._uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : DEVICE REMOVED DETECTED FOR ::" + joystickDevice.DeviceInformation.ProductName + "   " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            joyStickManager._uiInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.DP_DEBUG, "JOYSTICK : EXIT:: Event Thread Stop" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
