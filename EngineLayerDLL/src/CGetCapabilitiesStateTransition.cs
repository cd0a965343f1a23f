/*
 * Adds nothing to StateTransition; the constructor hands the state and command straight to the
 * base.
 */
using System.Timers;
using ModuleLoader;
using XMLParser;

namespace EngineLayerDLL
{
    class CGetCapabilitiesStateTransition : StateTransition
    {
       public CGetCapabilitiesStateTransition(ProcessState nCurrentState, Command nCommand)
            : base(nCurrentState, nCommand)
        {
        }
    }
}
