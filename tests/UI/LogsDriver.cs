// Part of the UI test driver (compiled with ConsoleDriver.cs). Mode "logs <pttPort> <controlPort> <folder>":
// behind the activation check (the relay answers the subscription status), the PTT server stand-in is made
// to send IPAs and calls through its control port, then the logs, monitored groups, non-monitored calls and
// map panels are played as a user would, one STEP line per thing seen; last, the test stops and restarts the
// stand-in and the presence is changed after the console's re-login. CSV files and exported recordings go to <folder>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using DispatcherUI;

public static partial class ConsoleDriver
{
    private static IEnumerator<Func<bool>> _panels;
    private static bool _inPanelStep;
    private static string _saveAs;

    static partial void PlayLogs()
    {
        // A Save As dialog opened by an export button: the chosen file is typed in and saved.
        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Save As");
        if (dialog != null && _saveAs != null)
        {
            All(dialog).OfType<ComboBox>().First(c => !c.Text.StartsWith("CSV") && !(c.GetType().Name == "DirComboBox")).Text = _saveAs;
            All(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
            _saveAs = null;
            return;
        }
        Form box = MessageBoxForm();
        if (box != null)
        {
            Step("message " + string.Join(" ", All(box).OfType<Label>().Select(l => l.Text)));
            box.Close();
            return;
        }
        // The console's exception window (ExceptionManager): read, and the user goes on.
        Form error = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == typeof(Form) && f.Visible && f.AcceptButton != null);
        if (error != null)
        {
            Step("error " + string.Join(" ", All(error).OfType<Label>().Select(l => l.Text)));
            error.DialogResult = DialogResult.OK;
            return;
        }
        if (_inPanelStep)
        {
            return;
        }
        _inPanelStep = true;
        try
        {
            _panels = _panels ?? Panels(_args[2], _args[3]).GetEnumerator();
            if (_panels.Current == null || _panels.Current())
            {
                Next();
                if (!_panels.MoveNext())
                {
                    _panels = Enumerable.Repeat<Func<bool>>(() => false, 1).GetEnumerator();
                    _panels.MoveNext();
                    _console.BeginInvoke(new Action(((Button)Find(_console, "btnLogOut")).PerformClick));
                }
            }
        }
        finally
        {
            _inPanelStep = false;
        }
    }

    private static IEnumerable<Func<bool>> Panels(string controlPort, string folder)
    {
        yield return () => Field<bool>(_console, "_isAllRegSuccess");
        Step("ready");
        Form logs = Field<Form>(_console, "_frmCallLogs");

        // Alerts (three IPAs from Bob, a missed call from Alice) and calls (Alice calls, then hangs up) at the PTT server.
        for (int i = 0; i < 3; i++)
        {
            Server(controlPort, "ipa 919900000002");
        }
        Server(controlPort, "missed 919900000001");
        string call = Server(controlPort, "call 919900000001");
        Form callControl = Field<Form>(_console, "_frmCallControl");
        yield return InCall(true);
        Click(Find(callControl, "btnRecord"));
        yield return Later(4);
        Server(controlPort, "hangup " + call.Split(' ')[1]);
        yield return Later(4);
        // The IPAs are completed in the alerts panel, which makes them alert logs.
        DataGridView alerts = Field<DataGridView>(Field<Form>(_console, "_frmAlerts"), "dataGridViewAlerts");
        Step("pending alerts " + alerts.Rows.Count);
        alerts.SelectAll();
        Field<ContextMenuStrip>(Field<Form>(_console, "_frmAlerts"), "contextMenuStripIPA").Items[4].PerformClick();
        yield return Later(2);

        // Logs, each tab: all rows, the next page, filters by name, type and date, and a CSV export.
        string[] tabs = { "Alert", "Call", "Audit" };
        string[] grids = { "dataGridViewIPA", "dataGridViewCallLogs", "dgvAuditLogs" };
        for (int tab = 0; tab < 3; tab++)
        {
            Field<TabControl>(logs, "tabControlLogs").SelectedIndex = tab;
            FilterControl filter = Field<FilterControl>(logs, "filterControl" + tabs[tab] + "Logs");
            DataGridView grid = Field<DataGridView>(logs, grids[tab]);
            DataGridViewTraversal pages = Field<DataGridViewTraversal>(logs, tabs[tab].ToLower() + "LogsDataGridViewTraversal");
            Click(filter.btnRefresh);
            Step(tabs[tab] + " all " + Page(grid, pages, false));
            Click(pages.btnNext);
            Step(tabs[tab] + " next " + Page(grid, pages, false));
            filter.txtName.Text = "nobody-matches-this";
            Click(filter.btnFind);
            Step(tabs[tab] + " nothing " + Page(grid, pages, true));
            filter.txtName.Text = new[] { "Bob", "Alice", "Logged in" }[tab];
            Click(filter.btnFind);
            Step(tabs[tab] + " name " + Page(grid, pages, true) + " | " + Rows(grid));
            filter.txtName.Text = "";
            // Alerts: one-to-one missed calls; calls: one-to-one calls; audits: local events.
            ((ComboBox)Find(filter, "cmbxType")).SelectedIndex = tab == 0 ? 2 : 1;
            Click(filter.btnFind);
            Step(tabs[tab] + " type " + Page(grid, pages, true) + " | " + Rows(grid));
            filter.dtpFromDate.Value = DateTime.Today.AddDays(1);
            filter.txtFromDate.Text = filter.dtpFromDate.Value.ToShortDateString();
            Click(filter.btnFind);
            Step(tabs[tab] + " from tomorrow " + Page(grid, pages, true));
            filter.dtpFromDate.Value = DateTime.Today;
            Click(filter.btnFind);
            Step(tabs[tab] + " from today " + Page(grid, pages, true) + " | " + Rows(grid));
            // The columns set up at the first filling, still after the pages and filters: the visible ones, the time in the set formats.
            DataGridViewCell time = grid.Rows[0].Cells[new[] { "AlertTimeStamp", "CallTimeStamp", "Timestamp" }[tab]];
            Step(tabs[tab] + " columns " + string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name)) + " | " +
                time.FormattedValue + " | " + ((DateTime)time.Value).ToString(Field<string>(logs, "m_strDateFormat") + " " + Field<string>(logs, "m_strTimeFormat")));
            // The order the Logs page shows them in, left to right.
            ((WeifenLuo.WinFormsUI.Docking.DockContent)logs).Activate();
            Step(tabs[tab] + " shown " + Shown(grid));
            _saveAs = Path.Combine(folder, tabs[tab] + ".csv");
            // Later, so that the Save As dialog's own loop keeps this driver's timer running.
            _console.BeginInvoke((Action)(() => Click(filter.pbExport)));
            string csv = _saveAs ?? Path.Combine(folder, tabs[tab] + ".csv");
            yield return () => File.Exists(csv) && !Field<System.ComponentModel.BackgroundWorker>(logs, "m_tExportBackgroundWorker").IsBusy;
            Step(tabs[tab] + " csv " + csv);
        }

        // The recording of Alice's call, exported through the call log menu to the folder the settings name.
        Field<TabControl>(logs, "tabControlLogs").SelectedIndex = 1;
        Click(Field<FilterControl>(logs, "filterControlCallLogs").btnRefresh);
        DataGridView calls = Field<DataGridView>(logs, "dataGridViewCallLogs");
        DataGridView recordings = Field<DataGridView>(logs, "dataGridViewRecordings");
        // The newest call with a recording (Alice's).
        foreach (DataGridViewRow row in calls.Rows)
        {
            calls.ClearSelection();
            row.Selected = true;
            if (recordings.Rows.Count > 0)
            {
                break;
            }
        }
        Step("recordings " + recordings.Rows.Count);
        Step("recordings shown " + Shown(recordings));
        recordings.Rows[0].Selected = true;
        Field<ContextMenuStrip>(logs, "contextMenuStripCallLogs").Items[1].PerformClick();
        yield return () => OpenForm("ExportRecord") != null;
        Form export = OpenForm("ExportRecord");
        Step("export record " + Find(export, "lblCallInfoValue").Text + " | " + Find(export, "txtFolderPath").Text);
        string recordFolder = Find(export, "txtFolderPath").Text;
        Find(export, "txtFilePrefix").Text = "F2Record";
        ((Button)Find(export, "btnExport")).PerformClick();
        yield return () => Directory.GetFiles(recordFolder, "F2Record*").Length > 0;
        Step("recording exported " + string.Join(",", Directory.GetFiles(recordFolder, "F2Record*").Select(Path.GetFileName)));

        // Monitored groups: the server's active scan list fills the first slot; Patrol dropped on the second, called from there, the call ended, the group removed.
        Form tgs = Field<Form>(_console, "_tgsGroup");
        List<MonitorGroupControl> slots = Field<List<MonitorGroupControl>>(tgs, "_monitoredGroupControlList");
        Step("slots filled " + string.Join(",", slots.Select(slot => Field<string>(slot, "_groupName")).Where(name => !string.IsNullOrEmpty(name))));
        CMonitoredGroup patrol = new CMonitoredGroup { strGroupID = "1001", strGroupName = "Patrol", nSourceForm = 1 };
        typeof(MonitorGroupControl).GetMethod("MonitorGroupControl_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(slots[1], new object[] { slots[1], new DragEventArgs(new DataObject(patrol), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
        Step("slot 2 " + Field<string>(slots[1], "_groupName") + " call " + slots[1].btnCall.Enabled);
        Click(slots[1].btnCall);
        yield return Later(1);
        // The slot puts the console in the call ready state; the Talk button (pressed as a user presses it) places the call.
        Press(Find(callControl, "btnTalk"), true);
        Click(Find(callControl, "btnTalk"));
        yield return InCall(true);
        Press(Find(callControl, "btnTalk"), false);
        Step("slot call connected");
        yield return Later(3);
        Click(Find(callControl, "btnEnd"));
        yield return InCall(false);
        // The server's END alert for the group session ends the slot's call; then it can be removed.
        yield return Later(3);
        Click(Field<Button>(slots[1], "btnClose"));
        Step("slot 2 removed '" + Field<string>(slots[1], "_groupName") + "'");
        tgs.GetType().GetMethod("setResourceManager").Invoke(tgs, new object[] { Field<object>(_console, "_resourceManager"), Field<object>(_console, "_intfModuleLoader"), _console });
        Step("slots after setup " + Field<List<MonitorGroupControl>>(tgs, "_monitoredGroupControlList").Count);

        // A group call of Patrol (now not monitored) that the console leaves goes on without it: the non-monitored panel lists it and joins it.
        string groupCall = Server(controlPort, "groupcall 1001 919900000002").Split(' ')[1];
        yield return InCall(true);
        yield return Later(3);
        Click(Find(callControl, "btnEnd"));
        yield return InCall(false);
        Form nonMonitored = Field<Form>(_console, "_frmNonMonitoredActiveGroupCalls");
        DataGridView active = Field<DataGridView>(nonMonitored, "dataGridViewNonMonitoredActiveGroupCalls");
        yield return () => active.RowCount > 0;
        yield return Later(2);
        Step("non-monitored " + active.RowCount + " " + active.Rows[0].Cells["GroupName"].Value);
        Server(controlPort, "talk " + groupCall + " none");
        nonMonitored.GetType().GetMethod("dataGridViewNonMonitoredActiveGroupCalls_CellMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(nonMonitored, new object[] { active, new DataGridViewCellMouseEventArgs(active.Columns["GroupName"].Index, 0, 1, 1, new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0)) });
        Field<ToolStripMenuItem>(nonMonitored, "joinToolStripMenuItem").PerformClick();
        yield return InCall(true);
        Step("joined");
        yield return Later(3);
        Click(Find(callControl, "btnEnd"));
        yield return Later(2);

        // The map panel: open, and an on-demand location request as the map page sends it.
        Form map = Field<Form>(_console, "_frmMaps");
        ((WeifenLuo.WinFormsUI.Docking.DockContent)map).Activate();
        Step("map " + map.Text + " shown " + map.Visible);
        // The texts the console hands the map page (its labels, buttons and tooltips; the names of its background colours).
        Step("map texts " + string.Join("|", Field<CTextSetting>(_console, "_arrayOfMapText").TextMember.Select(t => t.TEXTMAPSETTING.KEY + "=" + t.TEXTMAPSETTING.VALUE)));
        Step("map colours " + string.Join(",", System.Text.RegularExpressions.Regex.Matches(Field<string>(_console, "_mapColorSetting"), "\"KEY\":\"([^\"]*)\"").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value)));
        // The Settings page: drop-down items, labels, and the tooltips of its buttons.
        Form settings = Field<Form>(_console, "_frmSettings");
        foreach (Control control in new[] { "cmbxIPATone", "cmbxMissCallTone", "cboReportFormat", "cboScheduledReportType", "cmbxRecordedFileType", "cmbxAutoRecording",
            "lblIPATone", "lblMissCallTone", "lblScheduledReportType", "linkLabelBackupFolder", "lblOnDemandInterval", "btnApply", "btnReset", "btnResetToDefault" }.Select(name => Find(settings, name)))
        {
            Step("settings " + control.Name + " " + (control is ComboBox ? string.Join(",", ((ComboBox)control).Items.Cast<object>()) :
                control is Button ? Field<ToolTip>(settings, "tooltipGlobalButtons").GetToolTip(control) : control.Text));
        }
        map.GetType().GetMethod("knReqForOnDemandLocation").Invoke(map, new object[] { "{\"reqParam\":0,\"reqType\":1,\"MDNS\":[\"919900000001\"],\"Interval\":0,\"Duration\":0}" });
        yield return Later(3);

        // Talk-group scan mode turned on and off from the monitored groups panel (later: the click shows a toast).
        Label mode = Field<Label>(tgs, "lblTgsMode");
        Step("tgsc off " + mode.Text);
        _console.BeginInvoke((Action)(() => Click(Field<Control>(tgs, "btnTGSMode"))));
        string before = mode.Text;
        yield return () => mode.Text != before;
        Step("tgsc on " + mode.Text);
        // And off again.
        _console.BeginInvoke((Action)(() => Click(Field<Control>(tgs, "btnTGSMode"))));
        yield return () => mode.Text == before;
        Step("tgsc off again " + mode.Text);

        // The PTT server goes away while the console is logged in (the test stops it here and starts it again
        // on the same port 8 s later): the console connects and logs in again by itself, and the next presence
        // the user picks in the header reaches the server.
        Step("stop server");
        yield return () => SubscriptionRelay.Links == 2;
        Step("reconnected");
        yield return Later(2);
        yield return () => Field<bool>(_console, "_isAllRegSuccess") && Field<bool>(_console, "reLoginRegSuccess");
        ComboBox presence = Field<ComboBox>(_console, "imgCmbBoxDispatcherPresence");
        presence.SelectedIndex = 0;
        yield return () => Convert.ToInt32(Field<object>(_console, "_currentPresenceStatus")) == 0;
        Step("presence after restart " + presence.Text);
    }

    private static Func<bool> InCall(bool inCall)
    {
        return () => (DravaVel.CallContext.Instance.CurrentCallInformation.CallStatus != (int)DispatcherCallStatus.Idle) == inCall;
    }

    private static Func<bool> Later(int seconds)
    {
        DateTime due = DateTime.Now.AddSeconds(seconds);
        return () => DateTime.Now >= due;
    }

    private static string Page(DataGridView grid, DataGridViewTraversal pages, bool filtered)
    {
        return grid.Rows.Count + " rows, page " + (filtered ? pages.FilteredCurrentPage + "/" + pages.FilteredTotalPages : pages.CurrentPage + "/" + pages.TotalPages);
    }

    private static string Shown(DataGridView grid)
    {
        return string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.Name));
    }

    private static string Rows(DataGridView grid)
    {
        string column = grid.Columns.Contains("PeerName") ? "PeerName" : "Message";
        return string.Join(";", grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)));
    }

    private static void Click(Control control)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
    }

    private static void Press(Control control, bool down)
    {
        typeof(Control).GetMethod(down ? "OnMouseDown" : "OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
    }

    private static IEnumerable<Control> All(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            yield return child;
            foreach (Control grandChild in All(child))
            {
                yield return grandChild;
            }
        }
    }

    /// <summary>One command line to the PTT server stand-in's control port; returns its answer line.</summary>
    private static string Server(string controlPort, string command)
    {
        using (TcpClient client = new TcpClient("127.0.0.1", int.Parse(controlPort)))
        using (StreamReader reader = new StreamReader(client.GetStream()))
        using (StreamWriter writer = new StreamWriter(client.GetStream()))
        {
            writer.WriteLine(command);
            writer.Flush();
            string answer = reader.ReadLine();
            Step("server " + command + " -> " + answer);
            return answer;
        }
    }
}
