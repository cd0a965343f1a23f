using System;

namespace DeviceMonitor
{
    /// <summary>
    /// Occurs when changes in hardware device state have been detected
    /// </summary>
    class USBDeviceEvent : EventArgs
    {
        /// <summary>
        /// serialNumber defaults to an empty string when none is supplied.
        /// </summary>
        public USBDeviceEvent(int vendorID, int productID, string serialNumber="")
        {
            _vendorID = vendorID;
            _productID = productID;
            _serialNumber = serialNumber;
        }

        /// <summary>
        /// Gets the device vendor ID.
        /// </summary>
        /// <returns>The device vendor ID.</returns>
        public Int32 VendorID
        {
            get { return _vendorID; }
        }

        /// <summary>
        /// Gets the device product ID.
        /// </summary>
        /// <returns>The device product ID.</returns>
        public Int32 ProductID
        {
            get { return _productID; }
        }

        /// <summary>
        /// Gets the device serial number.
        /// </summary>
        /// <returns>The device serial number.</returns>
        public string SerialNumber
        {
            get { return _serialNumber; }
        }
        private int _vendorID;
        private int _productID;
        private string _serialNumber;
        /// <summary>
        /// Never assigned or read in this class.
        /// </summary>
        private Guid _deviceClassGuid;
    }
}
