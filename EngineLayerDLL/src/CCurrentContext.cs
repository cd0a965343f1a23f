/*
 * Holds a single eCurrentState value that starts as Idle and is read and replaced only through the
 * get and set methods.
 */
using System.Timers;
using ModuleLoader;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    public class CCurrentContext
    {
        eCurrentState m_nCurrentState;

        public CCurrentContext()
        {
            m_nCurrentState = eCurrentState.Idle;
        }

        public void setCurrentState(eCurrentState nCurrentState)
        {
            m_nCurrentState = nCurrentState;
            return;
        }

        public eCurrentState getCurrentState()
        {
            return m_nCurrentState;
        }
    }
}
