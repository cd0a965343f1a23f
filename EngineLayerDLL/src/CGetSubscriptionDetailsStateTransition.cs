/*
 * Pairs a process state with a command for the subscription details flow by passing both unchanged
 * to the StateTransition base.
 */
namespace EngineLayerDLL
{
    #region STATE_TRANSITION

    class CGetSubscriptionDetailsStateTransition : StateTransition
    {
        public CGetSubscriptionDetailsStateTransition(ProcessState nCurrentState, ModuleLoader.Command nCommand)
            : base(nCurrentState, nCommand)
        {
           
        }
    }
    #endregion STATE_TRANSITION

}
