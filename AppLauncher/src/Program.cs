/*
 * Starts the launcher as a single instance on the machine. It first refuses to start when a copy
 * owned by another user is running, and then takes a named mutex. The copy that creates the mutex
 * sets up Windows Forms and exception logging and runs FrmAppLauncher. A later copy instead hands
 * over to the running one, by raising the DispatcherUI window or by sending a queue message, and
 * then exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

using AppLauncherCommonInterfaceInfrastructure;
using DispatcherShared;
using Dispatcher_Queue;
using AppLauncher.Properties;

namespace AppLauncher
{
    internal static class Program
    {
        /// <summary>
        /// Stays null until Main constructs the form, which is why the thread-exception handler
        /// calls through it with a null-conditional.
        /// </summary>
        private static FrmAppLauncher frmAppLauncher;
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            try
            {
                #region Check if AppLauncher is already running
                // A result of -1 means a copy owned by another user is running or the WMI query
                // failed; Main then ends before it creates or opens the mutex.
                if (CheckApplicationStatus() == -1)
                {
                    return;
                }

                bool createdNew = true;
                // With initiallyOwned true, the first process holds the mutex for the whole using
                // block, which covers Application.Run. createdNew comes back false when the name
                // already exists, and that sends later copies to the else branch.
                using (Mutex mutex = new Mutex(true, "AppLauncher", out createdNew))
                {
                    // Mono's named mutex is seen by its own process only: there another running copy
                    // is found by name.
                    createdNew = createdNew && (Type.GetType("Mono.Runtime") == null || Helper.GetProcessesByName("AppLauncher").Length <= 1);
                    if (createdNew)
                    {
                        // Both calls have to come before the first window is created, which is why
                        // they precede constructing the form.
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);

                        //for catching unhandled exceptions
                        Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                        // Automatic leaves it to the application configuration whether UI-thread
                        // exceptions reach Application_ThreadException. Like the calls above, it
                        // has to be set before any window exists.
                        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.Automatic);

                        //for catching unhandled exceptions from non-UI threads
                        AppDomain currentAppdomain = AppDomain.CurrentDomain;
                        currentAppdomain.UnhandledException += new UnhandledExceptionEventHandler(currentAppdomain_UnhandledException);

                        //construct and set the application
                        frmAppLauncher = new FrmAppLauncher();
                        // When the form reports that it cannot continue, the message loop never
                        // starts, and leaving the using block releases the mutex.
                        if (frmAppLauncher.CanContinue)
                        {
                            Application.Run(frmAppLauncher);
                        }
                    }
                    else
                    {
                        #region An AppLauncher instance is already running, so bring it to focuss

                        // The queue address is read from the shared local configuration under the
                        // key that Helper defines.
                        string address = DispatcherShared.SharedProperties.LocalConfiguraion.AppSettings
                                   .Settings[AppLauncherCommonInterfaceInfrastructure.Helper.AppLauncherAppSettingsKey].Value.ToString();

                        // This send-type queue is uninitialized in the finally below, on both
                        // paths.
                        Disp_QueueWrapper queueWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.Send) { Address = address }, true);

                        try
                        {
                            List<Process> currentTrafficProcesses = new List<Process>(Helper.GetProcessesByName("DispatcherUI"));
                            // When a DispatcherUI process exists, only the first one's main window
                            // is raised and no message is sent.
                            if (currentTrafficProcesses.Count > 0)
                            {
                                SetForeground.Instance.BringToFront(currentTrafficProcesses[0].MainWindowHandle);
                            }
                            else
                            {
                                // Wait for Console to activate
                                Thread.Sleep(100);
                                Disp_QueueMessage message = new Disp_QueueMessage();
                                // The only field set on the message here is AppSpecific, with the
                                // value 250.
                                message.QueueMessageFormat.AppSpecific = 250;
                                queueWrapper.SendMessage(message);
                                // The queue sends in the background: this process waits before it ends.
                                Thread.Sleep(1000);
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            // Runs whether the send succeeds or throws; an exception still goes on
                            // to the outer catch.
                            queueWrapper.Uninitialize(false);
                        }

                        #endregion An AppLauncher instance is already running, so bring it to focuss
                    }

                }

                #endregion Check if AppLauncher is already running


            }
            catch (Exception ex)
            {
                // Any exception that escapes the block above, including the rethrow from the queue
                // code, is shown in full in a message box, and then Main returns.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Handle any unhandled thread exception
        /// </summary>
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // The full exception text is logged as an error. An exception raised before the form
            // is assigned goes unlogged because of the null-conditional.
            frmAppLauncher?.postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, string.Empty, e.Exception.ToString());
        }

        /// <summary>
        /// Handle any unhandled thread exception
        /// </summary>
        private static void currentAppdomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
        }


        /// <summary>
        /// Checks the application status.
        /// </summary>
        /// <returns>-1 if the applications exit's. Else returns if it is 1 or more.</returns>
        private static int CheckApplicationStatus()
        {
            // bApplication turns false once a copy owned by another user is seen;
            // iCurrentUserCount counts the copies owned by this user.
            bool bApplication = true;
            int iCurrentUserCount = 0;
            int iAppInstanceCount = 0;

            try
            {
                Process[] runningInstances = Helper.GetProcessesByName("AppLauncher");
                // The count includes this process, so 1 means no other copy. With one copy or
                // none, neither owner check runs and this count is returned.
                iAppInstanceCount = runningInstances.Length;

                if (runningInstances.Length > 1 && Type.GetType("Mono.Runtime") != null)
                {
                    // Mono has no WMI: on Linux the owner of a copy is the Uid line of its /proc status.
                    Func<Process, string> owner = p => File.ReadAllLines("/proc/" + p.Id + "/status").First(line => line.StartsWith("Uid:"));
                    // Copies are compared by the full text of their Uid line. For example, 3
                    // copies with 2 matching give a count of 2 and set bApplication false.
                    iCurrentUserCount = runningInstances.Count(p => owner(p) == owner(Process.GetCurrentProcess()));
                    bApplication = iCurrentUserCount == runningInstances.Length;
                }
                else if (runningInstances.Length > 1)
                {
                    string Query = "SELECT * FROM Win32_Process WHERE Name = " + "'AppLauncher.exe'";
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", Query);

                    foreach (ManagementObject processManObj in searcher.Get())
                    {
                        //Get Owner
                        ManagementBaseObject OutParam = processManObj.InvokeMethod("GetOwner", null, null);

                        string Domain = string.Empty;
                        string User = string.Empty;
                        string strAppOwner = string.Empty;

                        if (OutParam["Domain"] != null)
                            Domain = OutParam["Domain"].ToString();

                        if (OutParam["User"] != null)
                            User = OutParam["User"].ToString();

                        strAppOwner = string.Format("{0}\\{1}", Domain, User);

                        if (strAppOwner != WindowsIdentity.GetCurrent().Name)
                        {
                            bApplication = false;
                        }
                        else
                        {
                            iCurrentUserCount++;
                        }
                    }

                }
                if (!bApplication)
                {
                        // For example, 3 copies with only this one ours shows the message and
                        // returns -1, while 3 copies with 2 ours returns -1 silently.
                        if (iCurrentUserCount <= 1)
                        {
                            MessageBox.Show("Application is currently being used by another windows user."
                                            , "Failed to start",
                                             MessageBoxButtons.OK,
                                             MessageBoxIcon.Error);
                        }
                        return -1;
                }
            }
            catch (ManagementException)
            {
                // A WMI failure counts as a refusal to start, and no message is shown.
                return -1;
            }
            catch
            {
                throw;
            }

            return iAppInstanceCount;
        }
    }
}
