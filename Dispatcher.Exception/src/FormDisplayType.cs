namespace Dispatcher.Exception
{
    /// <summary>
    /// How ExceptionManager.Display treats one report; the values combine. LogOnly only logs;
    /// UNHANDLED, Critical and EMERGENCY_ERROR are shown even when ShowException is off;
    /// STAY_ALWAYS_ON_TOP keeps the window above the others. The other names only tell the caller's
    /// intent, and are shown in the exception window like a plain report.
    /// </summary>
    [System.Flags]
    public enum FormDisplayType : long
    {
        None = 0,
        ACTIVE = 1L << 0,
        EMERGENCY_ERROR = 1L << 1,
        InvokedFromException = 1L << 2,
        ModeLess = 1L << 3,
        NonModalStackable = 1L << 4,
        OkCancel = 1L << 5,
        RetryAlert = 1L << 6,
        STAY_ALWAYS_ON_TOP = 1L << 7,
        Showless = 1L << 8,
        WinForm = 1L << 9,
        BOX = 1L << 10,
        CUSTOM_MESSAGE_BOX = 1L << 11,
        Centered = 1L << 12,
        CloseOnOK = 1L << 13,
        Critical = 1L << 14,
        Detailed = 1L << 15,
        Exception = 1L << 16,
        Form = 1L << 17,
        InformationBox = 1L << 18,
        MODELESS_WINDOW = 1L << 19,
        Message = 1L << 20,
        Modal = 1L << 21,
        Modal_Option2 = 1L << 22,
        ReturnToMainForm = 1L << 23,
        RootParent = 1L << 24,
        ShowForm = 1L << 25,
        UNHANDLED = 1L << 26,
        UpdateLog = 1L << 27,
        WINDOW = 1L << 28,
        WINDOWS = 1L << 29,
        Windowed = 1L << 30,
        Windows_Event_Log = 1L << 31,
        Error = 1L << 32,
        LogOnly = 1L << 33,
        MessageBox = 1L << 34,
        Modeless = 1L << 35,
        CONFIRMATION = 1L << 36,
        DLG_Continue = 1L << 37,
        DisplayByUIEvent = 1L << 38,
        FastRefreshOnTouch = 1L << 39,
        ModalForWindowsForm = 1L << 40,
        ModelDialog = 1L << 41,
        StatusStrip = 1L << 42,
        WindowShow = 1L << 43,
    }
}
