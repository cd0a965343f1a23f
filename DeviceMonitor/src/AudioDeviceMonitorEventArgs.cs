using System;
using System.Collections.Generic;

namespace CommonInterfaceInfrastructure
{
    /// <summary>
    /// The device list the audio monitor hands to its subscribers: the whole list (Add) or the
    /// changes since the last one (Regular).
    /// </summary>
    public class AudioDeviceMonitorEventArgs : EventArgs
    {
        public DeviceOperation AudioDeviceOperation { get; set; }
        public List<AudioDeviceInfo> DeviceList { get; set; }
    }
}
