namespace DispatcherShared
{
    /// <summary>
    /// Codes sent to the AppLauncher in AppSpecific; the values are the launcher's case numbers
    /// (FrmAppLauncher.InvokedNotification).
    /// </summary>
    public enum MessageType
    {
        LOGOUT = 10,
    }

    /// <summary>
    /// Byte 0 of the 13-byte header that Dispatcher_Queue puts in front of each IPC message.
    /// </summary>
    public enum MessageIds : byte
    {
        eDeviceNotificationHeader = 0x10,
    }

    /// <summary>
    /// AppSpecific of a raw device notification frame (source eQueueTypeNwm) read from an IPC queue.
    /// </summary>
    public enum Disp_DispatcherMethods
    {
        eDeviceNotification = 1,
    }

    /// <summary>
    /// Names of the suite's installed programs.
    /// </summary>
    public static class DispatcherPackageManager
    {
        /// <summary>Process name of the console (DispatcherUI.exe).</summary>
        public const string DispatchUIProcessName = "DispatcherUI";
    }
}

namespace DispatcherShared.Enum
{
    /// <summary>
    /// The stored AUTORECORDING setting: 1 records every call automatically.
    /// </summary>
    public enum CallRecordingType
    {
        AUTOMATICFULLSESSION = 1,
    }
}
