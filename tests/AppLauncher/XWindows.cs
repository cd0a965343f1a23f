using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dispatcher.Tests.AppLauncher
{
    /// <summary>
    /// The names of all windows on the X display (DISPLAY), to see what a program started by a test shows.
    /// </summary>
    internal static class XWindows
    {
        /// <summary>
        /// Matches Xlib's error handler signature. Returning 0 carries on instead of exiting.
        /// </summary>
        private delegate int ErrorHandler(IntPtr display, IntPtr error);

        // Windows may close while they are listed: their errors are ignored.
        private static readonly ErrorHandler IgnoreErrors = (display, error) => 0;

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count);

        [DllImport("libX11.so.6")]
        private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XSetErrorHandler(ErrorHandler handler);

        /// <summary>
        /// The same native function, declared again to take a plain pointer, so the earlier handler
        /// can be put back without wrapping it in a delegate.
        /// </summary>
        [DllImport("libX11.so.6", EntryPoint = "XSetErrorHandler")]
        private static extern IntPtr XRestoreErrorHandler(IntPtr handler);

        public static List<string> Names()
        {
            List<string> names = new List<string>();
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            // Without a reachable display the list stays empty.
            if (display == IntPtr.Zero)
            {
                return names;
            }
            IntPtr previous = XSetErrorHandler(IgnoreErrors);
            try
            {
                Collect(display, XDefaultRootWindow(display), names);
            }
            finally
            {
                // The display is closed while errors are still ignored, so errors flushed during
                // the close do not reach the previous handler.
                XCloseDisplay(display);
                XRestoreErrorHandler(previous);
            }
            return names;
        }

        private static void Collect(IntPtr display, IntPtr window, List<string> names)
        {
            IntPtr name, root, parent, children;
            uint count;
            // Xlib returns nonzero on success. Unnamed windows give a null name, which is neither
            // added nor freed.
            if (XFetchName(display, window, out name) != 0 && name != IntPtr.Zero)
            {
                names.Add(Marshal.PtrToStringAnsi(name));
                XFree(name);
            }
            if (XQueryTree(display, window, out root, out parent, out children, out count) == 0 || children == IntPtr.Zero)
            {
                return;
            }
            // The children are copied out before the Xlib array is freed. Names come depth-first,
            // each parent before its children.
            IntPtr[] list = new IntPtr[count];
            Marshal.Copy(children, list, 0, (int)count);
            XFree(children);
            foreach (IntPtr child in list)
            {
                Collect(display, child, names);
            }
        }
    }
}
