namespace CommonInterfaceInfrastructure
{
    /// <summary>
    /// One audio device as the monitor reports it: the DirectSound GUID as DeviceID, the wave index
    /// as PriorityID, and its status in the last list.
    /// </summary>
    public class AudioDeviceInfo
    {
        public AudioDeviceInfo()
        {
        }

        /// <summary>
        /// A device found by the enumeration is attached.
        /// </summary>
        public AudioDeviceInfo(string deviceId, string name, int waveId, AudioDeviceType type, string vidPid)
        {
            DeviceID = deviceId;
            DeviceName = name;
            PriorityID = waveId;
            DeviceType = type;
            VID_PID = vidPid;
            Status = DeviceStatus.Attached;
        }

        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
        public AudioDeviceType DeviceType { get; set; }
        public int PriorityID { get; set; }
        public DeviceStatus Status { get; set; }
        public string VID_PID { get; set; }
    }
}
