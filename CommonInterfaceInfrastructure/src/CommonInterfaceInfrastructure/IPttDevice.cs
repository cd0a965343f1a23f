/*
 * Contract for a single PTT device: open and close it, start and stop monitoring, and add or
 * remove a handler for received data.
 */
using System;
using System.Windows.Forms;


namespace CommonInterfaceInfrastructure
{
    public interface IPTTDevice
    {
        void OpenDevice();
        void CloseDevice();
        void StartMonitoring();
        void StopMonitoring();
        void RegisterForDeviceEvent(EventHandler DeviceDataReceivedEventHandler);
        void UnRegisterForDeviceEvent(EventHandler DeviceDataReceivedEventHandler);
    }
}
