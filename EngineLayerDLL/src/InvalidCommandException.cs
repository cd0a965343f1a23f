/*
 * Exception that keeps the process state and command given to its constructor; this class never
 * reads either value.
 */
using System;
using ModuleLoader;

namespace EngineLayerDLL
{
    public class InvalidCommandException : Exception
    {
        ProcessState m_nCurrentState;
        Command m_nCommand;

        public InvalidCommandException(ProcessState nCurrentState, Command nCommand)
        {
            m_nCurrentState = nCurrentState;
            m_nCommand = nCommand;
        }
    }
}
