using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DispatcherShared
{
    /// <summary>
    /// Puts the texts below (the chosen language) on the buttons of every MessageBox the thread
    /// shows between Register and Unregister. On Windows it hooks the thread's dialogs; elsewhere
    /// (Mono on Linux) the toolkit draws its own boxes, which keep their own labels.
    /// </summary>
    public static class MessageBoxManager
    {
        public static string OK = "&OK";
        public static string Cancel = "Cancel";
        public static string Abort = "&Abort";
        public static string Retry = "&Retry";
        public static string Ignore = "&Ignore";
        public static string Yes = "&Yes";
        public static string No = "&No";

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        private delegate bool EnumChildProc(IntPtr hWnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct CWPRETSTRUCT
        {
            public IntPtr lResult;
            public IntPtr lParam;
            public IntPtr wParam;
            public uint message;
            public IntPtr hwnd;
        }

        private const int WH_CALLWNDPROCRET = 12;
        private const int WM_INITDIALOG = 0x0110;

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);
        [DllImport("user32.dll")]
        private static extern int UnhookWindowsHookEx(IntPtr idHook);
        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll")]
        private static extern int GetDlgCtrlID(IntPtr hwndCtl);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetWindowText(IntPtr hWnd, string lpString);
        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        /// <summary>
        /// The delegates live in static fields so they are not collected while user32 still holds
        /// the hook and enumeration callbacks; a delegate made inline for each call could be freed
        /// while still in use.
        /// </summary>
        private static readonly HookProc _hookProc = MessageBoxHookProc;
        private static readonly EnumChildProc _enumProc = SetButtonText;
        /// <summary>
        /// Each thread has its own hook, since the hook is set for the calling thread's id.
        /// Register and Unregister must run on the thread that shows the boxes.
        /// </summary>
        [ThreadStatic]
        private static IntPtr _hook;

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static void Register()
        {
            if (IsWindows && _hook == IntPtr.Zero)
            {
                // WH_CALLWNDPROCRET runs after the dialog procedure has handled WM_INITDIALOG, so
                // the buttons exist and their own labels are already set before these texts
                // overwrite them.
                _hook = SetWindowsHookEx(WH_CALLWNDPROCRET, _hookProc, IntPtr.Zero, GetCurrentThreadId());
            }
        }

        public static void Unregister()
        {
            // On other platforms _hook stays zero, so this does nothing there.
            if (_hook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hook);
                _hook = IntPtr.Zero;
            }
        }

        private static IntPtr MessageBoxHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                CWPRETSTRUCT msg = (CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPRETSTRUCT));
                // Ten characters fit "#32770" and its terminator. Longer class names are cut to
                // nine characters and so never match.
                StringBuilder className = new StringBuilder(10);
                GetClassName(msg.hwnd, className, className.Capacity);
                // Every dialog of this class on the thread is treated like a message box, not only
                // those from MessageBox.Show.
                if (msg.message == WM_INITDIALOG && className.ToString() == "#32770")
                {
                    EnumChildWindows(msg.hwnd, _enumProc, IntPtr.Zero);
                }
            }
            // Passed on in every case, including when nCode is negative, so other hooks in the
            // chain still run.
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        private static bool SetButtonText(IntPtr hWnd, IntPtr lParam)
        {
            // The index is the button's control id: IDOK 1, IDCANCEL 2, IDABORT 3, IDRETRY 4,
            // IDIGNORE 5, IDYES 6, IDNO 7. Slot 0 is never used.
            string[] texts = { null, OK, Cancel, Abort, Retry, Ignore, Yes, No };
            int id = GetDlgCtrlID(hWnd);
            if (id > 0 && id < texts.Length)
            {
                SetWindowText(hWnd, texts[id]);
            }
            // Returning true keeps the enumeration going over all child windows.
            return true;
        }
    }
}
