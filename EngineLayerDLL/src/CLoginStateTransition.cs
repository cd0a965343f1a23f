/*
 * Declares a login state transition that passes its starting state and command unchanged to
 * StateTransition.
 */
using ModuleLoader;

namespace EngineLayerDLL
{
    class CLoginStateTransition : StateTransition
    {
         public CLoginStateTransition(ProcessState nCurrentState, Command nCommand)
            :base(nCurrentState,nCommand)
        {
        }
    }
}
