using System;
using System.Data.Odbc;
using XMLParser;
using ModuleLoader;


namespace EngineLayerDLL
{
	/// <summary>
	/// A key of the current state and a command; equal pairs give equal hash codes, so it can serve
	/// as a dictionary key for a transition table.
	/// </summary>
	public class StateTransition
	{
		/// 
		/// Constructs a new transition
		/// @param currentState the current state.
		/// @param command      the command.
		public readonly ProcessState CurrentState;
		public readonly ModuleLoader.Command  Command;

		public StateTransition(ProcessState currentState, ModuleLoader.Command command)
		{
			CurrentState = currentState;
			Command = command;
		}

		public override int GetHashCode()
		{
			// Must stay in step with Equals: both use only CurrentState and Command.
			return 17 + 31 * CurrentState.GetHashCode() + 31 * Command.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			var other = obj as StateTransition;

			return other!= null
				&& CurrentState == other.CurrentState
				&& Command == other.Command;
		}
	}//end class
}//end namespace
