/*
 * Gives activation its own transition type, which only passes a process state and command to
 * StateTransition and inherits its value-based equality and hashing.
 */
using System.Data.Odbc;
using System.Reflection;    //For getting the method name using reflection


using XMLParser;
using ModuleLoader;

namespace EngineLayerDLL
{
    class CActivationStateTransition : StateTransition 
    {
        public CActivationStateTransition(ProcessState nCurrentState, ModuleLoader.Command nCommand)
            : base(nCurrentState , nCommand )
        { }
    }
}
