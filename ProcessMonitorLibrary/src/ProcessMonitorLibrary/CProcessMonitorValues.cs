using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Timers;

namespace ProcessMonitorLibrary
{
    /// <summary>
    /// Shared mutable state for process and service monitoring; every member is static, so all
    /// callers in the process see and change the same values.
    /// </summary>
    public sealed class CProcessMonitorValues
    { 
        #region ProcessMonitor
        public static CProcessStatus m_tprocess;

        /// <summary>
        /// Keyed by process id; adding an id that is already present throws, so callers must check
        /// or overwrite by index.
        /// </summary>
        public static Dictionary<Int32, CProcessStatus> m_dictionaryProcessIdToProcessStatus = new Dictionary<Int32, CProcessStatus>();

        /// <summary>
        /// Created but not started or wired here; interval and handler are set by whoever uses it.
        /// </summary>
        public static Timer m_ServiceTimerControl = new Timer();

        public static int m_tThreadCount = 0; 

        public static PerformanceCounter m_tGetProcessCpuUsage;
        public static PerformanceCounter m_tGetThreadCpuUsage;

        public static ProcessThreadCollection m_tThreadsInProcess;
        
        public static FileStream m_objFileStream;
        public static StreamWriter m_objStreamWriter;

        /// <summary>
        /// Holds "NoError" until a caller records something else.
        /// </summary>
        public static string m_tErrorFlag = "NoError";
        #endregion

        // To keep track of how the process is ordered.
        public static List<KeyValuePair<Int32,Process>> m_listProcessOrderToProcess = new List<KeyValuePair<Int32,Process>>();

        // To keep track of how the service is ordered.
        public static List<KeyValuePair<Int32,ServiceController>> m_listServiceOrderToService = new List<KeyValuePair<Int32,ServiceController>>();

        // Dictionary to store Service status.
        public static Dictionary<string, ServiceController> m_dictionaryServiceStatus = new Dictionary<string, ServiceController>();

        // To track how many processes are present.
        public static int m_processCount = 0;

        // To track how many services are present.
        public static int m_serviceCount = 0;
    }
}
