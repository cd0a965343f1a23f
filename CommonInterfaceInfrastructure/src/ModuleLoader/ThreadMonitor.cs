using System;
using System.Threading;

namespace ModuleLoader
{
    /// <summary>
    /// A worker thread registered with the heartbeat under a name.
    /// </summary>
    public class ThreadMonitor
    {
        public ThreadMonitor(string threadName, Thread threadInfo)
        {
            ThreadName = threadName;
            ThreadInfo = threadInfo;
        }

        public string ThreadName { get; set; }
        public Thread ThreadInfo { get; set; }
    }

    /// <summary>
    /// Audit text format and the event id it is stored with.
    /// </summary>
    public class AuditDetails
    {
        public string Message { get; set; }
        public int EventID { get; set; }
    }
}
