/*
 * Carries the identifier, time, location, type, version and sequence number of one backup as plain
 * settable properties without validation.
 */
using System;

namespace BackupRestoreLibrary
{
    public class BackupDetail
    {
        public Guid Id { get; set; }
        public DateTime Timestamp { get; set; }
        public string Location { get; set; }
        public BackupType Type { get; set; }
        public string TypeLiteral { get; set; }
        public string Version { get; set; }
        public int Sequence { get; set; }
    }
}
