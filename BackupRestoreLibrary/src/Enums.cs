/*
 * Names the archival tables, backup kinds, backup result codes and space levels.
 */
namespace BackupRestoreLibrary
{
    public enum TablesToBeArchived
    {
        AUDIT,
        Alerts,
        CallRecordings,
        CallLogs,
        CallNotifications,
        LocationData
    }

    public enum BackupType
    {
        Database,
        CDEActivation,
        Application,
        Archival
    }

    /// <summary>
    /// Explicit values fix each code's integer; 4 and 8 have no name.
    /// </summary>
    public enum BackupSTatus
    {
        BackupSuccessful = 0,
        BackupSpaceWarning = 1,
        BackupSpaceFull = 2,
        BackupFailure = 3,
        ArchivalSuccessful = 5,
        ArchivalFailure = 6,
        BackupSpaceCritical = 7,
        BackupPathInvalid = 9,
        BackupInProcess = 10
    }

    public enum SpaceStatus
    {
        /// <summary>
        /// Implicit values run 0 to 3, Available to Full.
        /// </summary>
        Available,
        Warning,
        Critical,
        Full
    }


}
