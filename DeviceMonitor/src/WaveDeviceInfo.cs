using CommonInterfaceInfrastructure;

namespace DeviceMonitor
{
    /// <summary>
    /// A wave (winmm) device: its product name, its index and its direction.
    /// </summary>
    internal class WaveDeviceInfo
    {
        public WaveDeviceInfo(string name, int waveId, AudioDeviceType type)
        {
            DeviceName = name;
            WaveID = waveId;
            DeviceType = type;
        }

        public string DeviceName { get; private set; }
        public int WaveID { get; private set; }
        public AudioDeviceType DeviceType { get; private set; }
    }
}
