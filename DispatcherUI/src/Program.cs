/*
 * Starts the dispatcher window only when the program gets at least one argument and its parent
 * process has a name containing applauncher; otherwise Main returns without showing a window. The
 * parent is found through /proc/self/stat where that file exists, and through a Toolhelp process
 * snapshot otherwise. Under Mono, the parent's name is read from its /proc cmdline. Before the
 * WinForms message loop runs, UI-thread and AppDomain exception handlers are attached, and they
 * forward errors to the main window's logger through a static field. Any exception during startup
 * is shown in a message box.
 */
namespace DispatcherUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using ModuleLoader;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Threading;

    /// <summary>
    /// this class defines the entry point to Dispatcher UI module
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Managed mirror of the Toolhelp process entry. Field order and types must match the
        /// native layout for Process32First and Process32Next to fill it, and szExeFile is
        /// marshalled as a fixed 260-character ANSI buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PROCESSENTRY32
        {
            public uint dwSize;
            public uint cntUsage;
            public uint th32ProcessID;
            public IntPtr th32DefaultHeapID;
            public uint th32ModuleID;
            public uint cntThreads;
            public uint th32ParentProcessID;
            public Int32 pcPriClassBase;
            public uint dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;
        }
        
        /// <summary>
        /// Process32First and Process32Next read entries from the snapshot handle this returns, and
        /// GetParentProcess treats IntPtr.Zero as failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        [DllImport("kernel32.dll")]
        static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);
        
        /// <param name="args">List of command line arguments</param>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // With no arguments nothing is created and Main just returns.
                if (args.Count() > 0)
                {
                    // Mono has no WPF; its type is only touched in CreateWpfApplication.
                    if (!IsMono)
                    {
                        CreateWpfApplication();
                    }

                    // Visual styles and the text rendering default must be set before any WinForms
                    // window is created, so they come before DispatcherMainUI is built.
                    System.Windows.Forms.Application.EnableVisualStyles();
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                    Process startedProc = GetParentProcess();
                    
                    // This is a case-insensitive substring match, so any parent whose name
                    // contains applauncher qualifies; any other parent leaves the program without
                    // a window.
                    if (ProcessNameOf(startedProc).ToLower().Contains("applauncher"))
                    {
                        // Automatic mode sends UI-thread exceptions to ThreadException unless the
                        // application config overrides it, while the AppDomain handler catches
                        // exceptions from other threads; both write to the log through
                        // _mainUIInstance.
                        System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                        System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.Automatic);
                        AppDomain currentAppdomain = AppDomain.CurrentDomain;
                        currentAppdomain.UnhandledException += new UnhandledExceptionEventHandler(currentAppdomain_UnhandledException);

                        // Stored in the static field so the exception handlers can reach its
                        // logger.
                        _mainUIInstance = new DispatcherMainUI(args);

                        // The hook is installed once the main form exists and removed after Run
                        // returns, which happens when the main form has closed.
                        KnWinProcHandler.Hook();
                        System.Windows.Forms.Application.Run(_mainUIInstance);
                        KnWinProcHandler.Unhook();
                    }
                }
            }
            catch (Exception exp)
            {
                System.Windows.Forms.MessageBox.Show(exp.ToString());
            }
        }

        private static DispatcherMainUI _mainUIInstance;

        private static bool IsMono
        {
            // The Mono.Runtime type is present only when running on Mono.
            get { return Type.GetType("Mono.Runtime") != null; }
        }

        /// <summary>
        /// NoInlining keeps the WPF types out of Main's JIT compilation, so the WPF assembly is
        /// only needed when this method is actually called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CreateWpfApplication()
        {
            // OnExplicitShutdown keeps this WPF Application from ending when WPF windows close,
            // which leaves the process lifetime to the WinForms loop.
            System.Windows.Application app = new System.Windows.Application();
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        /// <summary>
        /// Under Mono a program is the process "mono" running its .exe: the name is that of the
        /// first .exe on the process's command line (Linux /proc).
        /// </summary>
        private static string ProcessNameOf(Process process)
        {
            // Off Mono, or when the /proc entry is absent, the plain process name is used.
            if (!IsMono || !System.IO.File.Exists("/proc/" + process.Id + "/cmdline"))
            {
                return process.ProcessName;
            }
            // cmdline holds the arguments separated by NUL characters, so mono\0Tool.exe\0-v gives
            // Tool; if no argument ends in .exe, the process name is kept.
            string exe = System.IO.File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0')
                .FirstOrDefault(arg => arg.EndsWith(".exe", StringComparison.OrdinalIgnoreCase));
            return exe == null ? process.ProcessName : System.IO.Path.GetFileNameWithoutExtension(exe);
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            _mainUIInstance.postLoggertNotification(eLogMesssageType.Error, e.Exception.ToString());
        } 
        static void currentAppdomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _mainUIInstance.postLoggertNotification(eLogMesssageType.Error, e.ExceptionObject.ToString());
        }

        /// <summary>
        /// Flag asking CreateToolhelp32Snapshot to include all processes; the process id argument
        /// is ignored for this kind of snapshot.
        /// </summary>
        static uint TH32CS_SNAPPROCESS = 0x00000002;

        private static Process GetParentProcess()
        {
            int parentProcessId = 0;
            int currntPid = Process.GetCurrentProcess().Id;

            // Where kernel32 is missing (Linux), /proc/self/stat gives the parent id: its fourth field.
            if (System.IO.File.Exists("/proc/self/stat"))
            {
                string stat = System.IO.File.ReadAllText("/proc/self/stat");
                // Only the text after the last ')' is used, because the command name in
                // parentheses can contain spaces. In 1234 (my app) S 987 ..., the text after ') '
                // is S 987 ..., and its second token, 987, is the parent id.
                return Process.GetProcessById(int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]));
            }

            IntPtr handle = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);
            if (handle == IntPtr.Zero)
            {
                return null;
            }

            PROCESSENTRY32 procEntry = new PROCESSENTRY32();
            // dwSize must hold the struct size before the first call, or Process32First fails.
            procEntry.dwSize = (uint)Marshal.SizeOf(typeof(PROCESSENTRY32));
            if (!Process32First(handle, ref procEntry))
            {
                return null;
            }
            // The walk stops at the entry matching the current id or at the end of the snapshot;
            // if no entry matches, parentProcessId stays 0 and null is returned.
            do
            {
                if (currntPid== procEntry.th32ProcessID)
                {
                    parentProcessId = (int)procEntry.th32ParentProcessID;
                }

            } while (parentProcessId == 0 && Process32Next(handle, ref procEntry));

            if (parentProcessId > 0)
            {
                return Process.GetProcessById(parentProcessId);
            }
            return null;
        }
    }
}
