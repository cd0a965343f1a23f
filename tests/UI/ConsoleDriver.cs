// Test driver for DispatcherUI (compiled by the UI tests into bin/, run with mono under Xvfb).
// It starts the console as DispatcherUI's Main does after its launcher check (DispatcherMainUI
// with the launcher queue address and the PTT server address) and plays a user on the UI thread
// with a WinForms timer, printing one line per step ("STEP ...") for the test to check.
// Modes:
//   activation <pttPort>: the start stops at the activation dialog; a key is refused and the
//                         dialog returns; Cancel closes the console.
//   ready <pttPort> [setting]: the test answers the console's subscription status request
//                         itself with ENABLED (a relay in front of the PTT server forwards every
//                         other frame), so the start goes on to UI_READY; then the Settings panel
//                         is opened, the alert expiry read (and set to [setting] and applied
//                         with the other date format), and Log Out is pressed.
//   logs <pttPort> <controlPort> <folder>: behind the check as in ready; UI/LogsDriver.cs plays
//                         the logs, monitored groups, non-monitored calls and map panels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public static partial class ConsoleDriver
{
    private static Form _console;
    private static string _mode;
    private static int _step;
    private static DateTime _stepStarted = DateTime.Now;
    private static string _newAlertExpiry;
    private static string[] _args;

    // Mode "logs" (UI/LogsDriver.cs, compiled with this file by the logs tests).
    static partial void PlayLogs();

    [STAThread]
    public static int Main(string[] args)
    {
        _mode = args[0];
        _args = args;
        int pttPort = int.Parse(args[1]);
        _newAlertExpiry = args.Length > 2 ? args[2] : null;
        if (_mode != "activation")
        {
            pttPort = SubscriptionRelay.Start(pttPort);
        }
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.ThreadException += (s, e) => Step("exception " + e.Exception);
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 250 };
        timer.Tick += (s, e) => Play();
        timer.Start();
        // args[0] as the launcher gives it (its IPC queue address: the test's, else one nobody listens on), args[1] the PTT server side.
        _console = new DispatcherUI.DispatcherMainUI(new[] { _mode == "ready" && args.Length > 3 ? args[3] : "tcp://127.0.0.1:" + FreePort(), "tcp://127.0.0.1:" + pttPort });
        // The console ends its process when its window has closed (DispatcherMainUI_FormClosed).
        _console.FormClosing += (s, e) => { if (!e.Cancel) Step("closing"); };
        Application.Run(_console);
        return 0;
    }

    private static void Step(string text)
    {
        Console.WriteLine("STEP " + text);
        Console.Out.Flush();
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    private static Form OpenForm(string typeName)
    {
        return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
    }

    private static Form MessageBoxForm()
    {
        return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
    }

    private static Control Find(Control parent, string name)
    {
        return parent.Controls.Find(name, true).FirstOrDefault();
    }

    private static void Dump(Control c, string indent)
    {
        Console.WriteLine(indent + c.GetType().Name + " " + c.Name + " " + c.Bounds + " vis=" + c.Visible);
        foreach (Control child in c.Controls) if (indent.Length < 12) Dump(child, indent + "  ");
    }

    private static void Next()
    {
        _step++;
        _stepStarted = DateTime.Now;
    }

    private static void Play()
    {
        if ((DateTime.Now - _stepStarted).TotalSeconds > 90)
        {
            Step("timeout at step " + _step);
            Environment.Exit(2);
        }
        if (_mode == "activation")
        {
            PlayActivation();
        }
        else if (_mode == "logs")
        {
            PlayLogs();
        }
        else
        {
            PlayReady();
        }
    }

    private static void PlayActivation()
    {
        Form dialog = OpenForm("frmActivationInformation");
        Form box = MessageBoxForm();
        switch (_step)
        {
            case 0:
                if (dialog != null)
                {
                    Step("activation dialog");
                    ((TextBox)Find(dialog, "txtActivationKey")).Text = "1234-5678-9012";
                    ((Button)Find(dialog, "btnOK")).PerformClick();
                    Next();
                }
                break;
            case 1:
                if (box != null)
                {
                    Step("message " + box.Text);
                    box.Close();
                    Next();
                }
                break;
            case 2:
                if (dialog != null)
                {
                    Step("activation dialog again");
                    ((Button)Find(dialog, "btnCancel")).PerformClick();
                    Next();
                }
                break;
            case 3:
                if (box != null)
                {
                    Step("message " + box.Text);
                    box.Close();
                    Next();
                }
                break;
            case 4:
                if ((DateTime.Now - _stepStarted).TotalSeconds > 5)
                {
                    Step("debug enabled=" + _console.Enabled + " visible=" + _console.Visible + " forms=" + string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Visible + ":" + f.Enabled)));
                    Next();
                }
                break;
        }
    }

    private static void PlayReady()
    {
        Form box = MessageBoxForm();
        if (box != null)
        {
            Step("message " + box.Text);
            box.Close();
            return;
        }
        // The console's exception window (ExceptionManager): the user reads it and goes on.
        Form error = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == typeof(Form) && f.Visible && f.AcceptButton != null);
        if (error != null)
        {
            Step("error " + error.Controls.OfType<Label>().Select(l => l.Text.Replace(Environment.NewLine, " ")).FirstOrDefault());
            error.DialogResult = DialogResult.OK;
            return;
        }
        switch (_step)
        {
            case 0:
                if (Field<bool>(_console, "_isAllRegSuccess"))
                {
                    Step("ready " + Find(_console, "lblDispatcherName").Text + " | " + Find(_console, "lblPhoneNo").Text + " | " + Find(_console, "imgCmbBoxDispatcherPresence").Text);
                    Next();
                }
                break;
            case 1:
                if (Environment.GetEnvironmentVariable("DRIVER_HOLD") != null && (DateTime.Now - _stepStarted).TotalSeconds < int.Parse(Environment.GetEnvironmentVariable("DRIVER_HOLD"))) break;
                if (Environment.GetEnvironmentVariable("DRIVER_DUMP") != null) Dump(Find(_console, "dockPanelMainController"), "");
                Form settings = Field<Form>(_console, "_frmSettings");
                ((WeifenLuo.WinFormsUI.Docking.DockContent)settings).Activate();
                NumericUpDown alertExpiry = (NumericUpDown)Find(settings, "nudAlertExpiry");
                Step("settings " + settings.Controls.Find("tabControlSettings", true).Length + " alert expiry " + alertExpiry.Value);
                if (_newAlertExpiry != null)
                {
                    alertExpiry.Value = decimal.Parse(_newAlertExpiry);
                    // The other date format (MM/dd/yy or dd/MM/yy) is applied with it.
                    ComboBox dateFormat = (ComboBox)Find(settings, "cmbxDateFormat");
                    dateFormat.SelectedIndex = 1 - dateFormat.SelectedIndex;
                    // Clicked from the message loop, not inside this tick: Mono does not tick a
                    // timer again while its tick runs, and Apply or closing may open modal windows.
                    _console.BeginInvoke(new Action(((Button)Find(settings, "btnApply")).PerformClick));
                }
                Next();
                break;
            case 2:
                if ((DateTime.Now - _stepStarted).TotalSeconds < 3) break;
                if (_newAlertExpiry != null)
                {
                    Form shown = Field<Form>(_console, "_frmSettings");
                    Step("applied " + ((NumericUpDown)Find(shown, "nudAlertExpiry")).Value + " errors " + string.Join(",", shown.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.StartsWith("m_bIsErrorFound") && (bool)f.GetValue(shown)).Select(f => f.Name)));
                    // The newest audit log's time as the logs show it, and its value in the formats now chosen.
                    DataGridViewCell time = ((DataGridView)Find(Field<Form>(_console, "_frmCallLogs"), "dgvAuditLogs")).Rows[0].Cells["Timestamp"];
                    Step("log time " + time.FormattedValue + " | " + ((DateTime)time.Value).ToString(Find(shown, "cmbxDateFormat").Text + " " + Find(shown, "cmbxTimeFormat").Text));
                }
                Next();
                break;
            case 3:
                _console.BeginInvoke(new Action(((Button)Find(_console, "btnLogOut")).PerformClick));
                Next();
                break;
        }
    }
}
