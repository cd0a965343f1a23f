/*
 * Contract for an audio device monitor's set-up, teardown, reinitialization and start or stop of
 * monitoring.
 */
namespace CommonInterfaceInfrastructure
{
    public interface IAudioDeviceMonitor
    {
        void Initialize();
        void Reinitialze();
        void Uninitialize();
        void StartMonitoring();
        void StopMonitoring();
    }
}
