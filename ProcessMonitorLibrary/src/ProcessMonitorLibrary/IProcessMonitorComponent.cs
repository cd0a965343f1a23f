/*
 * Declares the contract for registering component details, starting and stopping them, monitoring
 * them, and initializing or uninitializing dispatcher components.
 */
using System.ServiceProcess;
using AppLauncherCommonInterfaceInfrastructure;

namespace ProcessMonitorLibrary
{
    interface IProcessMonitorComponent
    {
         void StopPreviouslyRunningComponents(bool isImmediate=true);
        void AddComponent(ComponentDetail componentDetail);
        void StartAllComponents();
        /// <summary>
        /// By default this requests a non-immediate stop. StopPreviouslyRunningComponents differs,
        /// because its default is immediate.
        /// </summary>
        void StopAllComponents(bool isImmidiate = false);
        void StartMonitoringComponents();
        void StopMonitoringComponents();
        void StopInvalidComponents();
        void InitializeDispatcherComponents();
        void UnInitializeDispatcherComponents();
    }
}
