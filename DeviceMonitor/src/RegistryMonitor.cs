using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace DeviceMonitor
{
    /// <summary>
    /// Watches one registry key and its subkeys, given with its hive
    /// ("HKEY_LOCAL_MACHINE\\SOFTWARE\\..."), on a thread of its own through RegNotifyChangeKeyValue:
    /// RegChanged is raised after each change of a subkey or value. A key that cannot be opened or
    /// watched raises Error and ends the watch.
    /// </summary>
    public class RegistryMonitor : IDisposable
    {
        public event EventHandler RegChanged;
        public event ErrorEventHandler Error;

        /// <summary>
        /// Predefined hive handles of the Win32 registry API.
        /// </summary>
        private static readonly UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        private static readonly UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);

        private readonly UIntPtr _hive;
        private readonly string _subKey;
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        private Thread _thread;

        public RegistryMonitor(string fullKeyPath)
        {
            int separator = fullKeyPath.IndexOf('\\');
            string hive = separator < 0 ? fullKeyPath : fullKeyPath.Substring(0, separator);
            _subKey = separator < 0 ? string.Empty : fullKeyPath.Substring(separator + 1);
            // Any hive name other than HKEY_CURRENT_USER, a misspelled one included, selects
            // HKEY_LOCAL_MACHINE. A path with no backslash watches the hive root, because the
            // subkey is empty.
            _hive = hive == "HKEY_CURRENT_USER" ? HKEY_CURRENT_USER : HKEY_LOCAL_MACHINE;
        }

        public void Start()
        {
            // A second Start while running does nothing; a monitor has at most one watch thread.
            if (_thread != null)
            {
                return;
            }
            // Reset so that a monitor stopped earlier can be started again.
            _stopEvent.Reset();
            _thread = new Thread(Watch) { IsBackground = true, Name = "RegistryMonitor " + _subKey };
            _thread.Start();
        }

        public void Stop()
        {
            if (_thread == null)
            {
                return;
            }
            _stopEvent.Set();
            // Join waits for the watch thread to close its key. RegChanged and Error run on that
            // thread, so calling Stop or Dispose from a handler would wait on itself.
            _thread.Join();
            _thread = null;
        }

        public void Dispose()
        {
            Stop();
            // Closed only after Stop, because the watch thread waits on this event until it ends.
            _stopEvent.Close();
        }

        private void Watch()
        {
            IntPtr key;
            int result = RegOpenKeyEx(_hive, _subKey, 0, (int)RegSAM.Read, out key);
            if (result != 0)
            {
                OnError(new Win32Exception(result));
                return;
            }
            try
            {
                using (AutoResetEvent changed = new AutoResetEvent(false))
                {
                    WaitHandle[] waitHandles = { changed, _stopEvent };
                    while (true)
                    {
                        // An asynchronous registration signals only once, so it is re-armed on
                        // every pass. Several changes made before the next arm give a single
                        // RegChanged.
                        result = RegNotifyChangeKeyValue(key, true, RegChangeNotifyFilter.Key | RegChangeNotifyFilter.Value, changed.SafeWaitHandle.DangerousGetHandle(), true);
                        if (result != 0)
                        {
                            OnError(new Win32Exception(result));
                            return;
                        }
                        // Index 1 is _stopEvent. When both are signaled, WaitAny returns the lower
                        // index, so a pending change is reported before the stop is seen.
                        if (WaitHandle.WaitAny(waitHandles) == 1)
                        {
                            return;
                        }
                        // Raised on the watch thread, not on the thread that called Start.
                        if (RegChanged != null)
                        {
                            RegChanged(this, EventArgs.Empty);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit after a successful open: on error, on stop and on a handler
                // exception.
                RegCloseKey(key);
            }
        }

        private void OnError(Exception exception)
        {
            if (Error != null)
            {
                Error(this, new ErrorEventArgs(exception));
            }
        }

        [DllImport("advapi32.dll")]
        private static extern int RegOpenKeyEx(UIntPtr hKey, string lpSubKey, uint ulOptions, int samDesired, out IntPtr phkResult);

        [DllImport("advapi32.dll")]
        private static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool bWatchSubtree, RegChangeNotifyFilter dwNotifyFilter, IntPtr hEvent, bool fAsynchronous);

        [DllImport("advapi32.dll")]
        private static extern int RegCloseKey(IntPtr hKey);
    }
}
