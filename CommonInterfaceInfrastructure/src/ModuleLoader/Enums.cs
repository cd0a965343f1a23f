/*
 * Declares enums for notification outcome, log level, call status and export file format.
 * NotificationStatus maps many spellings onto its seven distinct values, 0 to 6; Critical, for
 * example, equals Failure (1), and default(NotificationStatus) is Success.
 */
namespace ModuleLoader
{
    public enum NotificationStatus
    {
        Success,
        Failure,
        Info,
        CallSuspended,
        SuccessWithoutTone,
        Warning,
        eNothing,
        SUCCEEDED = Success,
        Successfull = Success,
        NTFY_SUCCESS = Success,
        eSuccess = Success,
        FAILED = Failure,
        Failed = Failure,
        ERROR = Failure,
        Error = Failure,
        ERROR_NOTIFICATION = Failure,
        NOTIFICATION_ERROR = Failure,
        eError = Failure,
        eFailure = Failure,
        Critical = Failure,
        INFO = Info,
        INFORMATION = Info,
        Information = Info,
        eInfo = Info,
        NTFY_ALERT_REMINDER = Info,
        WARNING = Warning,
        NOTIFICATION_WARNING = Warning,
        eWarning = Warning,
    }

    public enum LogLevel
    {
        Debug,
        Info
    }

    /// <summary>
    /// Disconnected is 0, so an unset CallSatus reads as Disconnected.
    /// </summary>
    public enum CallSatus
    {
        Disconnected,
        Active,
        CALLDROPPED = Disconnected,
        CALLACTIVE = Active,
        connected = Active,
    }

    public enum ExportFileType
    {
        WAV,
        AMR
    }
}
