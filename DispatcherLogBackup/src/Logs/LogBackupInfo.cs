/*
 * Serializable record describing one log backup: its request type, time, module, status, file name
 * and debug-log path.
 */
using System;
using DispatcherShared;

namespace Logs
{
    [Serializable()]
    public class LogBackupInfo
    {
        public LogBackupInfo()
        {
            // Each instance starts with a new GUID string as ID, which the setter can replace.
            ID = Guid.NewGuid().ToString();
        }

        public string ID { get; set; }
        public RequestType Type { get; set; }
        public DateTime Time { get; set; }
        public Module Module { get; set; }
        public Status Status { get; set; }
        public String FileName { get; set; }
        public string SendDebugLogsPath { get; set; }
    }

}
