/*
 * Timer handler contract that takes a module loader and TimerParams at Initialize and accepts
 * TimerInfo updates.
 */
namespace CommonInterfaceInfrastructure
{
    public interface ITimerHandler
    {
        int Initialize(ModuleLoader.IModuleLoader moduleLoader, TimerParams timerParams);
        int StartProcessing();
        int UnInitialize();
        void ZMQInitialize();
        void UpdateTimerInfo(TimerInfo timerParams);
        
    }
}
