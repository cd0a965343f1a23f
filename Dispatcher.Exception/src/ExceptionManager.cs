using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dispatcher_Queue;
using DispatcherShared;

namespace Dispatcher.Exception
{
    /// <summary>
    /// The console's exception framework: every report goes to the UI log (the logger queue, at
    /// ERROR), and is shown in an exception window (message, details on request, Continue or Exit)
    /// when ShowException is set or the report is critical. It also carries messages to the
    /// AppLauncher over its IPC queue.
    /// </summary>
    public sealed class ExceptionManager
    {
        // AppSpecific of an ERROR line on the UI logger queue (ModuleLoader.eLogMesssageType.ERROR).
        private const int LogLevelError = 3;

        private static readonly ExceptionManager _instance = new ExceptionManager();

        private readonly object _lock = new object();
        private Disp_QueueWrapper _loggerSender;
        private Disp_QueueWrapper _appLauncherSender;

        private ExceptionManager()
        {
            ResourceLiterals = new Dictionary<string, string>();
        }

        public static ExceptionManager Instance
        {
            get { return _instance; }
        }

        /// <summary>The launcher's IPC queue address (DispatcherUI's args[0]).</summary>
        public string ApplauncherAddress { get; set; }

        /// <summary>Show every report in a window (the user's "show exceptions" setting).</summary>
        public bool ShowException { get; set; }

        /// <summary>Texts of the exception window in the chosen language.</summary>
        public Dictionary<string, string> ResourceLiterals { get; set; }

        /// <summary>
        /// Opens the sender to the launcher's queue at ApplauncherAddress.
        /// </summary>
        public void InitializeZMQ()
        {
            _appLauncherSender = new Disp_QueueWrapper(
                new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeAppLauncher) { Address = ApplauncherAddress }, true);
        }

        /// <summary>
        /// Sends code (the launcher's case number, in AppSpecific) with body to the launcher.
        /// </summary>
        public void PostToAppLauncher(string trnId, int code, string body)
        {
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.Source = QueueType.eQueueTypeUI;
            message.Destination = QueueType.eQueueTypeAppLauncher;
            message.QueueMessageFormat.Label = trnId;
            message.QueueMessageFormat.AppSpecific = code;
            message.QueueMessageFormat.Body = body;
            try
            {
                _appLauncherSender.SendMessage(message);
            }
            catch (System.Exception ex)
            {
                Log("PostToAppLauncher failed: " + code, ex);
            }
        }

        public void Display(string message, System.Exception exception)
        {
            Display(message, exception, FormDisplayType.None);
        }

        public void Display(string message, System.Exception exception, FormDisplayType displayType)
        {
            Log(message, exception);
            const FormDisplayType alwaysShown = FormDisplayType.UNHANDLED | FormDisplayType.Critical | FormDisplayType.EMERGENCY_ERROR;
            if ((displayType & FormDisplayType.LogOnly) != 0 || (!ShowException && (displayType & alwaysShown) == 0))
            {
                return;
            }
            ShowWindow(GetLiteral("txtUnhandlledException", "Unhandled exception"), message,
                exception == null ? string.Empty : exception.ToString(), (displayType & FormDisplayType.STAY_ALWAYS_ON_TOP) != 0);
        }

        /// <summary>
        /// Logs a warning and shows it when ShowException is set; exitApplication ends the program after.
        /// </summary>
        public void DisplayWarning(string message, bool exitApplication)
        {
            Log(message, null);
            if (ShowException)
            {
                ShowWindow(GetLiteral("txtWarning", "Warning"), message, string.Empty, false);
            }
            if (exitApplication)
            {
                Application.Exit();
            }
        }

        private string GetLiteral(string key, string defaultText)
        {
            string text;
            return ResourceLiterals != null && ResourceLiterals.TryGetValue(key, out text) && text != null ? text : defaultText;
        }

        private void Log(string message, System.Exception exception)
        {
            try
            {
                lock (_lock)
                {
                    if (_loggerSender == null)
                    {
                        _loggerSender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeLogger), false);
                    }
                    Disp_QueueMessage logMessage = new Disp_QueueMessage();
                    logMessage.QueueMessageFormat.Label = "Exception";
                    logMessage.QueueMessageFormat.AppSpecific = LogLevelError;
                    logMessage.QueueMessageFormat.Body = "EXCEPTION : " + message + (exception == null ? string.Empty : Environment.NewLine + exception);
                    _loggerSender.SendMessage(logMessage);
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// The exception window: the message, the details behind Show/Hide details, Continue closes
        /// the window and Exit ends the program.
        /// </summary>
        private void ShowWindow(string heading, string message, string details, bool topMost)
        {
            using (Form form = new Form())
            {
                form.Text = GetLiteral("txtExceptionFormTitle", "Dispatch Console");
                form.TopMost = topMost;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(480, 140);
                Label text = new Label { Text = heading + Environment.NewLine + message, Location = new Point(10, 10), Size = new Size(460, 80) };
                TextBox detailBox = new TextBox { Text = details, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Location = new Point(10, 140), Size = new Size(460, 150) };
                Button detailsButton = new Button { Text = GetLiteral("txtShowDetails", "Show details"), Location = new Point(10, 100), Size = new Size(140, 28), Enabled = details.Length > 0 };
                Button continueButton = new Button { Text = GetLiteral("txtApplicationContinue", "Continue"), Location = new Point(240, 100), Size = new Size(110, 28), DialogResult = DialogResult.OK };
                Button exitButton = new Button { Text = GetLiteral("txtApplicationExit", "Exit"), Location = new Point(360, 100), Size = new Size(110, 28), DialogResult = DialogResult.Abort };
                detailsButton.Click += (sender, e) =>
                {
                    bool show = form.ClientSize.Height < 300;
                    form.ClientSize = new Size(480, show ? 300 : 140);
                    detailsButton.Text = show ? GetLiteral("txtHideDetails", "Hide details") : GetLiteral("txtShowDetails", "Show details");
                };
                form.Controls.AddRange(new Control[] { text, detailBox, detailsButton, continueButton, exitButton });
                form.AcceptButton = continueButton;
                if (form.ShowDialog() == DialogResult.Abort)
                {
                    Application.Exit();
                }
            }
        }
    }
}
