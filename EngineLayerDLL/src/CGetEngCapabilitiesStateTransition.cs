/*
 * Pairs a process state with a command for the engine capabilities flow by passing both unchanged
 * to StateTransition.
 */
namespace EngineLayerDLL
{
    #region STATE_TRANSITION

    class CGetEngCapabilitiesStateTransition : StateTransition
    {
        public CGetEngCapabilitiesStateTransition(ProcessState nCurrentState, ModuleLoader.Command nCommand)
            : base(nCurrentState, nCommand)
        {


        }
    }
    #endregion STATE_TRANSITION

}
