using System;

namespace DeviceMonitor
{
    /// <summary>
    /// A joystick event: the device, its type name as VID_PID, the button and the new state. The
    /// states are in the order of DravaVel.DeviceState, which the console casts them to.
    /// </summary>
    public class JoyStickDeviceArg : EventArgs
    {
        public enum DeviceState
        {
            Pushed,
            Released,
            Plugged,
            UnPlugged
        }

        public string DeviceName { get; set; }
        public string VID_PID { get; set; }
        public int ButtonNumber { get; set; }
        public DeviceState deviceState { get; set; }
    }
}
