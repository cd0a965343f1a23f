/*
 * Defines the state-transition type for this layer; it only passes the current state and command
 * to StateTransition.
 */
using Dispatcher.Exception;
using ModuleLoader;
using DispatcherShared;

namespace EngineLayerDLL
{
	internal class CIPAStateTransition : StateTransition
	{
		public CIPAStateTransition(ProcessState nCurrentState, Command nCommand)
			: base(nCurrentState, nCommand)
		{
		}
	}
}
