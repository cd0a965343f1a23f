// Stand-in for Microsoft.DirectX (Managed DirectX: DirectSound and DirectInput), which no package
// serves: the audio and game-controller devices are hosts this machine lacks. Only the members
// that DeviceMonitor (DirectXWrapper) and DispatcherUI (JoyStickManager, JoyStickEventGen)
// call. The device collections hold the devices the host reports, and this host reports none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.DirectX
{
    /// <summary>
    /// A DirectX call that failed.
    /// </summary>
    public class DirectXException : Exception
    {
        public DirectXException(string message) : base(message)
        {
        }
    }
}

namespace Microsoft.DirectX.DirectSound
{
    /// <summary>
    /// One DirectSound device as the enumeration reports it.
    /// </summary>
    public class DeviceInformation
    {
        public string Description { get; set; }
        public Guid DriverGuid { get; set; }
    }

    /// <summary>
    /// The DirectSound render devices of this host (none here).
    /// </summary>
    public class DevicesCollection : IEnumerable<DeviceInformation>
    {
        private readonly List<DeviceInformation> _devices = new List<DeviceInformation>();

        public IEnumerator<DeviceInformation> GetEnumerator()
        {
            return _devices.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The DirectSound capture devices of this host (none here).
    /// </summary>
    public class CaptureDevicesCollection : DevicesCollection
    {
    }
}

namespace Microsoft.DirectX.DirectInput
{
    public enum DeviceClass
    {
        All = 0,
        Device = 1,
        Pointer = 2,
        Keyboard = 3,
        GameControl = 4
    }

    public enum EnumDevicesFlags
    {
        AllDevices = 0,
        AttachedOnly = 1
    }

    [Flags]
    public enum CooperativeLevelFlags
    {
        Exclusive = 1,
        NonExclusive = 2,
        Foreground = 4,
        Background = 8
    }

    /// <summary>
    /// One input device as the enumeration reports it.
    /// </summary>
    public class DeviceInstance
    {
        public Guid InstanceGuid { get; set; }
        public string ProductName { get; set; }
    }

    /// <summary>
    /// The devices Manager.GetDevices found.
    /// </summary>
    public class DeviceList : IEnumerable
    {
        private readonly List<DeviceInstance> _devices;

        public DeviceList(List<DeviceInstance> devices)
        {
            _devices = devices;
        }

        public int Count
        {
            get { return _devices.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _devices.GetEnumerator();
        }
    }

    /// <summary>
    /// Enumerates the input devices of this host; this host has none attached.
    /// </summary>
    public static class Manager
    {
        public static DeviceList GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
        {
            return new DeviceList(new List<DeviceInstance>());
        }
    }

    public class DeviceProperties
    {
        public string TypeName { get; set; }
    }

    public class DeviceCaps
    {
        public bool Attatched { get; set; }
        public int NumberButtons { get; set; }
    }

    /// <summary>
    /// The buttons of a joystick, one byte each (high bit set while pressed).
    /// </summary>
    public class JoystickState
    {
        public byte[] GetButtons()
        {
            return new byte[0];
        }
    }

    /// <summary>
    /// An opened input device. No device is attached to this host, so opening one fails as
    /// DirectInput does for an instance it does not know.
    /// </summary>
    public class Device
    {
        public Device(Guid instanceGuid)
        {
            throw new DirectXException("No input device " + instanceGuid + " is attached.");
        }

        public DeviceInstance DeviceInformation { get; private set; }
        public DeviceProperties Properties { get; private set; }
        public DeviceCaps Caps { get; private set; }
        public JoystickState CurrentJoystickState { get; private set; }

        public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevelFlags flags)
        {
        }

        public void SetEventNotification(WaitHandle notification)
        {
        }

        public void Acquire()
        {
        }

        public void Poll()
        {
        }

        public void Unacquire()
        {
        }
    }
}
