/*
 * Pairs a process state with a command through the StateTransition base constructor and adds
 * nothing else.
 */
using ModuleLoader;

namespace EngineLayerDLL
{
    class CGetSubscriptionStatusStateTransition:StateTransition
    {
        public CGetSubscriptionStatusStateTransition(ProcessState nCurrentState, Command nCommand)
            : base(nCurrentState, nCommand)
        {           
        }
    }
}
