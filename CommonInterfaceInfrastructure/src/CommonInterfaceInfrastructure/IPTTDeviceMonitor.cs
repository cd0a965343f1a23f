/*
 * Contract for a PTT device monitor that selects devices by vendor and product ID strings and
 * reports through a registered EventHandler.
 */
using System;

namespace CommonInterfaceInfrastructure
{
    public interface IPTTDeviceMonitor
    {
        void Initialize();
        void Uninitialize();
        /// <summary>
        /// isUserPreference is true when a caller omits it.
        /// </summary>
        void StartMonitoring(string VendorID, string ProductID, bool isUserPreference = true);
        void StopMonitoring(string VendorID, string ProductID);
        void RegisterForEvents(EventHandler PTTDeviceEventHandler);
        void Reinitialize();
    }
}
