/*
 * Pairs a process state with a command for the max ad hoc group size flow by passing both
 * unchanged to StateTransition.
 */
namespace EngineLayerDLL
{
    #region STATE_TRANSITION

    class CGetMaxAdhocGrpSizeTransition : StateTransition
    {
        public CGetMaxAdhocGrpSizeTransition(ProcessState nCurrentState, ModuleLoader.Command nCommand)
            : base(nCurrentState, nCommand)
        {


        }
    }
    #endregion STATE_TRANSITION

}
