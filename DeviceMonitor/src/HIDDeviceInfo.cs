namespace CommonInterfaceInfrastructure
{
    /// <summary>
    /// A HID (push-to-talk) device; HIDDeviceKey is the key the settings store for it.
    /// </summary>
    public class HIDDeviceInfo
    {
        public string DeviceName { get; set; }
        public string Manufacturer { get; set; }
        public string ProductID { get; set; }
        public string VendorID { get; set; }
        public string DeviceType { get; set; }
        public string SerialNumber { get; set; }
        public DeviceStatus DeviceStatus { get; set; }
        public string HIDDeviceKey { get; set; }
    }
}
