/*
 * Declares a StateTransition subtype that adds nothing and passes state and command to the base
 * constructor.
 */
using Dispatcher.Exception;
using DispatcherShared;
using XMLParser;
using ModuleLoader;

namespace EngineLayerDLL
{
    class CContactHandlerStateTransition : StateTransition
    {
        public CContactHandlerStateTransition(ProcessState nCurrentState, Command nCommand) : base(nCurrentState, nCommand) { }
    }
}
