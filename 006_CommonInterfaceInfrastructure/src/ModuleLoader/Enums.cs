namespace ModuleLoader
{
    /// <summary>
    /// Selects which log stream a message goes to through postLoggertNotification.
    /// </summary>
    public enum eLogMesssageType
    {
        LOGTYPE_SEND_MESSAGE,
        LOGTYPE_RECEIVED_MESSAGE,
        LOGTYPE_CDE_MESSAGE,
        LOGTYPE_UI_MESSAGE,
        LOGTYPE_MAP,
        LOGTYPE_EVENT_MANAGER_STOPETCHED,
        LOGTYPE_EVENT_MANAGER_CLEARETCHED
    }

    public enum NotificationStatus
    {
        Success,
        Failure,
        Info,
        CallSuspended,
        /// <summary>
        /// Like Success, but the name indicates it should be shown without playing a tone.
        /// </summary>
        SuccessWithoutTone
    }

    public enum LogLevel
    {
        Debug,
        Info
    }

    public enum CallSatus
    {
        Disconnected,
        Active
    }

    public enum ExportFileType
    {
        WAV,
        AMR
    }
}
