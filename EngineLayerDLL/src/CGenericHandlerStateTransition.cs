/*
 * Adds nothing to StateTransition; the constructor hands the process state and command straight to
 * the base.
 */
using System.Timers;
using ModuleLoader;
using XMLParser;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    class CGenericHandlerStateTransition : StateTransition
    {
       public CGenericHandlerStateTransition(ProcessState nCurrentState, Command nCommand)
            : base(nCurrentState, nCommand)
        {
        }
    }
}
