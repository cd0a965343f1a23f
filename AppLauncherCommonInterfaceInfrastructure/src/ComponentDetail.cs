using System.Collections.Generic;
using System.Diagnostics;
using DispatcherShared;

namespace AppLauncherCommonInterfaceInfrastructure
{
    public enum ComponentTypes
    {
        Process,
        Service
    }

    /// <summary>
    /// Commands that start and stop a component which runs as a server (PostgreSQL through pg_ctl).
    /// </summary>
    public class BatchFileDetails
    {
        public string StartBatchPath { get; set; }
        public string StopBatchPath { get; set; }
        public string StartArgs { get; set; }
        public string StopArgs { get; set; }
        /// <summary>
        /// Processes that run while the component runs.
        /// </summary>
        public List<string> DependentProcessNames { get; set; }
    }

    /// <summary>
    /// A program the launcher starts and watches. Queues names the queues the program talks on;
    /// IsUI marks the console, which gets the launcher's and the PTT server's addresses as arguments.
    /// </summary>
    public class ComponentDetail
    {
        public ComponentDetail(string name, string path, string displayName, List<string> arguments, List<QueueType> queues,
                               ComponentTypes componentType = ComponentTypes.Process, BatchFileDetails batchFileDetails = null, bool isUI = false)
        {
            Name = name;
            Path = path;
            DisplayName = displayName;
            Arguments = arguments ?? new List<string>();
            Queues = queues ?? new List<QueueType>();
            ComponentType = componentType;
            BatchFileDetails = batchFileDetails;
            IsUI = isUI;
        }

        public string Name { get; private set; }
        public string Path { get; private set; }
        public string DisplayName { get; private set; }
        public List<string> Arguments { get; private set; }
        public List<QueueType> Queues { get; private set; }
        public ComponentTypes ComponentType { get; private set; }
        public BatchFileDetails BatchFileDetails { get; private set; }
        public bool IsUI { get; private set; }

        /// <summary>
        /// The process started for this component; null while it is not started.
        /// </summary>
        public Process RunningProcess { get; set; }

        /// <summary>
        /// How often the component ended without being stopped.
        /// </summary>
        public int CrashCount { get; set; }
    }
}
