// TEMPORARY, NOT COMMITTED: stands for 009 DeviceMonitor and J's DirectInput stand-in until they land.
using System;
using System.Collections.Generic;
namespace CommonInterfaceInfrastructure
{
    public class AudioDeviceInfo { public string DeviceID { get; set; } public string DeviceName { get; set; } public AudioDeviceType DeviceType { get; set; } public int PriorityID { get; set; } public DeviceStatus Status { get; set; } public string VID_PID { get; set; } }
    public class AudioDeviceMonitorEventArgs : EventArgs { public DeviceOperation AudioDeviceOperation { get; set; } public List<AudioDeviceInfo> DeviceList { get; set; } }
    public class HIDDeviceInfo { public string DeviceName { get; set; } public string HIDDeviceKey { get; set; } }
}
namespace DeviceMonitor
{
    public class AudioDeviceMonitor : CommonInterfaceInfrastructure.IAudioDeviceMonitor
    {
        public void Initialize() { } public void Reinitialze() { } public void Uninitialize() { } public void StartMonitoring() { } public void StopMonitoring() { }
        public void RegisterForEvents(EventHandler h) { }
    }
    public class JoyStickDeviceArg : EventArgs
    {
        public enum DeviceState { Pushed, Released, Plugged, UnPlugged }
        public string DeviceName; public string VID_PID; public int ButtonNumber; public DeviceState deviceState;
    }
    public class UsbEventGen
    {
        protected void RegisterUSBEvents() { }
        protected virtual void OnDeviceArrived(EventArgs args) { }
        protected virtual void OnDeviceRemoved(EventArgs args) { }
    }
}
namespace Microsoft.DirectX { }
namespace Microsoft.DirectX.DirectInput
{
    public enum DeviceClass { GameControl } public enum EnumDevicesFlags { AttachedOnly } [Flags] public enum CooperativeLevelFlags { NonExclusive = 1, Background = 2 }
    public class DeviceInstance { public Guid InstanceGuid; }
    public class DeviceList : System.Collections.IEnumerable { public int Count { get { return 0; } } public System.Collections.IEnumerator GetEnumerator() { yield break; } }
    public static class Manager { public static DeviceList GetDevices(DeviceClass c, EnumDevicesFlags f) { return new DeviceList(); } }
    public class DeviceInformationC { public string ProductName; } public class PropertiesC { public string TypeName; }
    public class DeviceCaps { public bool Attatched; public int NumberButtons; }
    public class JoystickState { public byte[] GetButtons() { return new byte[0]; } }
    public class Device { public Device(Guid g) { } public DeviceInformationC DeviceInformation; public PropertiesC Properties; public DeviceCaps Caps; public JoystickState CurrentJoystickState;
        public void SetCooperativeLevel(IntPtr h, CooperativeLevelFlags f) { } public void SetEventNotification(System.Threading.WaitHandle h) { } public void Acquire() { } public void Poll() { } public void Unacquire() { } }
}
