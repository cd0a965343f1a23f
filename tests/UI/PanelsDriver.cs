// Test driver for DispatcherUI's contacts/groups, call control and alerts panels (compiled by the
// panel tests into bin/, run with mono under Xvfb). It starts the console as DispatcherUI's Main
// does after its launcher check, behind the activation check: a relay in front of the PTT server
// answers the console's subscription status request with ENABLED and passes every other frame on.
// Then it plays the operator on the UI thread with a WinForms timer, through the panels' own
// controls, and pushes server-side events through the PTT server's control port. One "STEP ..."
// line per observation, for the test to check.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public static class PanelsDriver
{
    private static Form _console;
    private static int _controlPort;
    private static string _lastReply;
    private static string _incomingCall;
    private static int _step;
    private static DateTime _stepStarted = DateTime.Now;
    private static string _screenshot;
    private static readonly List<KeyValuePair<Func<bool>, Action>> _script = new List<KeyValuePair<Func<bool>, Action>>();

    [STAThread]
    public static int Main(string[] args)
    {
        int pttPort = SubscriptionRelay.Start(int.Parse(args[0]));
        _controlPort = int.Parse(args[1]);
        _screenshot = args.Length > 2 ? args[2] : null;
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.ThreadException += (s, e) => Step("exception " + e.Exception.GetType().Name + ": " + e.Exception.Message);
        Script();
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 250 };
        timer.Tick += (s, e) => Play();
        timer.Start();
        _console = new DispatcherUI.DispatcherMainUI(new[] { "tcp://127.0.0.1:" + FreePort(), "tcp://127.0.0.1:" + pttPort });
        _console.FormClosed += (s, e) => Step("closed");
        Application.Run(_console);
        return 0;
    }

    private static void Step(string text)
    {
        Console.WriteLine("STEP " + text);
        Console.Out.Flush();
    }

    private static void Play()
    {
        if ((DateTime.Now - _stepStarted).TotalSeconds > 60)
        {
            Step("timeout at step " + _step + string.Concat(Messages().Select(m => " | message: " + Field<string>(m, "msgbox_text")))
                + " | forms: " + string.Join(", ", Application.OpenForms.Cast<Form>().Where(f => f.Visible).Select(f => f.GetType().Name + " '" + f.Text + "'")));
            Environment.Exit(2);
        }
        // An exception window (the console's own, shown for faults of other panels) is reported
        // and continued, as an operator would.
        foreach (Form window in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == typeof(Form) && f.Visible).ToList())
        {
            Step("exception window: " + window.Controls.OfType<Label>().First().Text.Replace(Environment.NewLine, " "));
            window.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
        }
        // The step moves on before its action runs, and the action runs after this tick: it may
        // open a modal box, and a timer does not tick again while its own Tick is running.
        if (_step < _script.Count && _script[_step].Key())
        {
            Action then = _script[_step].Value;
            _step++;
            _stepStarted = DateTime.Now;
            if (then != null) _console.BeginInvoke(new Action(() =>
            {
                try { then(); }
                catch (Exception e) { Step("exception " + e); }
            }));
        }
    }

    // ---- the operator's session -------------------------------------------------------------

    private static void Script()
    {
        Do(() => Field<bool>(_console, "_isAllRegSuccess"));
        Do(() => ContactsGrid().RowCount > 0 && GroupsGrid().RowCount > 0 && Grid("dgBroadcastGroups").RowCount > 0, () =>
        {
            Step("contacts " + Rows(ContactsGrid(), "DisplayName", "PresenceCode"));
            Step("screen contacts panel shown " + OnScreen(Contacts()));
            Step("groups " + Rows(GroupsGrid(), "GroupDisplayName"));
            Step("broadcast groups " + Rows(Grid("dgBroadcastGroups"), "GroupName"));
        });
        Do(() => Control("presence 919900000002 DND"));
        Do(() => Rows(ContactsGrid(), "DisplayName", "PresenceCode").Contains("Bob Rescue/DND"), () => Step("presence " + Rows(ContactsGrid(), "DisplayName", "PresenceCode")));
        Act(() => Find<TextBox>(Contacts(), "txtBoxFilterName").Text = "bob");
        Do(() => ContactsGrid().RowCount == 1, () =>
        {
            Step("search bob " + Rows(ContactsGrid(), "DisplayName"));
            Find<TextBox>(Contacts(), "txtBoxFilterName").Text = string.Empty;
        });
        // Call with nothing selected.
        Do(() => ContactsGrid().RowCount == 3, () => Click(Contacts(), "btnCall"));
        Do(() => ExpectMessage("nothing selected"));
        // One-to-one call to Alice.
        CallAndTalk("one-to-one", "txtGenericCallTypeOneToOneCall", () => Tick(ContactsGrid(), "DisplayName", "Alice Patrol"));
        // Group call to Patrol.
        CallAndTalk("group", "txtGenericCallTypePrearrangedGroupCall", () =>
        {
            Untick(ContactsGrid(), "DisplayName", "Alice Patrol");
            Tab("tabPageGroups");
            // Patrol is ticked with the mouse, then another group's name is clicked.
            MouseClick(GroupsGrid(), "GroupDisplayName", "Patrol");
            Step("group members " + Rows(Grid("dataGridViewGroupMembers"), "GroupMemberDisplayName"));
            NameClick(GroupsGrid(), "GroupDisplayName", "Depot");
        });
        Act(() => { Untick(GroupsGrid(), "GroupDisplayName", "Patrol"); Tab("tabPageContacts"); });
        // An ad hoc (local) group with Alice and Bob.
        Do(() => Control("presence 919900000002 AVAILABLE"));
        Act(() =>
        {
            Tick(ContactsGrid(), "DisplayName", "Alice Patrol");
            Tick(ContactsGrid(), "DisplayName", "Bob Rescue");
            RowMenu(ContactsGrid(), "DisplayName", "Bob Rescue", "contextMenuStripAddAdhocGroups", 0);
        });
        LocalGroupDialog("create", dialog => Find<TextBox>(dialog, "txtADGroupName").Text = "Night Shift");
        Do(() => ExpectMessage("local group created"));
        Do(() => LocalGroupsGrid().RowCount > 0, () =>
        {
            Untick(ContactsGrid(), "DisplayName", "Alice Patrol");
            Untick(ContactsGrid(), "DisplayName", "Bob Rescue");
            Tab("tabPageMyLocalGroup");
            Step("local groups " + Rows(LocalGroupsGrid(), "ADGroupName"));
        });
        CallAndTalk("ad hoc", "txtGenericCallTypeAdhocCall", () => Tick(LocalGroupsGrid(), "ADGroupName", "Night Shift"));
        Act(() =>
        {
            Step("local group members " + Shown(Grid("dataGridViewAdhocMembersInfo"), "MemberDisplayName"));
            // Carol is added to the group from the contacts (the dialog's add-members mode).
            Tab("tabPageContacts");
            Tick(ContactsGrid(), "DisplayName", "Carol Depot");
            Menu(Contacts(), "contextMenuStripAddAdhocGroups", 1);
        });
        LocalGroupDialog("add", dialog => Find<ComboBox>(dialog, "cboADGroupNames").SelectedIndex = Find<ComboBox>(dialog, "cboADGroupNames").FindStringExact("Night Shift"));
        Do(() => ExpectMessage("local group members added"));
        Act(() =>
        {
            Untick(ContactsGrid(), "DisplayName", "Carol Depot");
            Tab("tabPageMyLocalGroup");
            Untick(LocalGroupsGrid(), "ADGroupName", "Night Shift");
            Tick(LocalGroupsGrid(), "ADGroupName", "Night Shift");
            Step("local group members after add " + Shown(Grid("dataGridViewAdhocMembersInfo"), "MemberDisplayName"));
            Menu(Contacts(), "cntxMenuDeleteAdhocGroups", 0);
        });
        // ... and removed again (its remove mode): the rows ticked are the members removed.
        LocalGroupDialog("remove", dialog =>
        {
            DataGridView members = Find<DataGridView>(dialog, "dataGridViewAdhocMdnAndUri");
            int row = Enumerable.Range(0, members.RowCount).First(r => Convert.ToString(members.Rows[r].Cells["NAME"].Value) == "Carol Depot");
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(members, new object[] { new DataGridViewCellEventArgs(members.Columns["IsSelected"].Index, row) });
        });
        Do(() => ExpectMessage("local group members removed"));
        Act(() =>
        {
            Tick(LocalGroupsGrid(), "ADGroupName", "Night Shift");
            Step("local group members after remove " + Shown(Grid("dataGridViewAdhocMembersInfo"), "MemberDisplayName"));
            RowMenu(LocalGroupsGrid(), "ADGroupName", "Night Shift", "cntxMenuDeleteAdhocGroups", 1);
        });
        LocalGroupDialog("rename", dialog => Find<TextBox>(dialog, "txtADGroupName").Text = "Late Shift");
        Do(() => ExpectMessage("local group renamed"));
        Act(() =>
        {
            Step("local groups after rename " + Rows(LocalGroupsGrid(), "ADGroupName"));
            // The second of the three is ticked with the mouse; the grid repaints before Delete.
            MouseClick(LocalGroupsGrid(), "ADGroupName", "Bravo");
            LocalGroupsGrid().Refresh();
            Menu(Contacts(), "cntxMenuDeleteAdhocGroups", 2);
        });
        Do(() => ExpectMessage("delete local group"));
        Do(() => LocalGroupsGrid().RowCount == 2, () => { Step("local groups after delete " + Rows(LocalGroupsGrid(), "ADGroupName")); Tab("tabPageContacts"); });
        // A broadcast call to All Units (the code asks for a confirmation first).
        CallAndTalk("broadcast", "txtBroadcastCall", () =>
        {
            Tab("tabPageBroadcastGroups");
            Tick(Grid("dgBroadcastGroups"), "GroupName", "All Units");
        }, "broadcast");
        Act(() => { Untick(Grid("dgBroadcastGroups"), "GroupName", "All Units"); Tab("tabPageContacts"); });
        // IPA to Alice.
        Act(() => { Tick(ContactsGrid(), "DisplayName", "Alice Patrol"); Click(Contacts(), "btnIPA"); });
        Do(() => Toast() != null && Toast().StartsWith(Text("txtTaskNotifierOutGoingIPA")), () => { Step("ipa sent " + Toast().Replace("\n", " ")); Untick(ContactsGrid(), "DisplayName", "Alice Patrol"); });
        // The operator shows as available (the IPA and missed-call tones sound only then).
        Act(() => Find<ComboBox>(_console, "imgCmbBoxDispatcherPresence").SelectedIndex = 1);
        Do(() => Field<object>(_console, "_currentPresenceStatus").ToString() == "Online", () => Step("dispatcher presence " + Find<ComboBox>(_console, "imgCmbBoxDispatcherPresence").Text));
        // An IPA and a missed call from the server, each with its tone.
        Act(() => { string tone; while (SubscriptionRelay.Tones.TryDequeue(out tone)) { } });
        Do(() => Control("ipa 919900000002"));
        Do(() => AlertsGrid().RowCount >= 1 && SubscriptionRelay.Tones.Count > 0, () => Step("alerts " + Alerts() + " tone " + Tone()));
        Do(() => Control("missed 919900000001"));
        Do(() => AlertsGrid().RowCount >= 2 && SubscriptionRelay.Tones.Count > 0, () => Step("alerts " + Alerts() + " tone " + Tone()));
        // Call back the missed call from the alert's row menu, then clear the IPA (Completed).
        Act(() => AlertMenu("Alice Patrol", 1));
        Do(() => CallControl().Text.StartsWith(Text("txtReadyStateMessage")) && CallControl().Text.Contains(Text("txtGenericCallTypeOneToOneCall")),
            () => Step("call back ready: " + CallControl().Text + " | " + Participants()));
        Act(() => AlertMenu("Bob Rescue", 4));
        Do(() => AlertsGrid().RowCount == 1, () => Step("alerts after completed " + Alerts()));
        // An incoming call from Bob, who talks first; then the operator takes the floor; Bob hangs up.
        Do(() => Control("call 919900000002"));
        Do(() => CallStatus() != 0 && Label("lblTalker") == "Bob Rescue", () =>
        {
            _incomingCall = _lastReply.Split(' ')[1];
            Step("incoming: " + CallControl().Text + " | talker " + Label("lblTalker") + " | " + Participants());
            Control("talk " + _incomingCall + " none");
        });
        Do(() => Label("lblTalker") == Text("txtGenericNone"), () => Press(true));
        Do(() => Label("lblTalker") != Text("txtGenericNone"));
        Do(() => (DateTime.Now - _stepStarted).TotalSeconds > 2, () =>
        {
            Step("incoming floor taken: talker " + Label("lblTalker"));
            Press(false);
        });
        Do(() => Label("lblTalker") == Text("txtGenericNone"), () =>
        {
            Step("incoming floor released: talker " + Label("lblTalker"));
            Control("hangup " + _incomingCall);
        });
        Do(() => CallStatus() == 0, () => Step("incoming ended: " + CallControl().Text));
        // The progress notification, shown as a dialog, is closed by OKClick.
        Act(() =>
        {
            DispatcherUI.frmProgressNotification progress = new DispatcherUI.frmProgressNotification();
            progress.Shown += (s, e) => progress.BeginInvoke(new Action(progress.OKClick));
            Step("progress notification closed " + progress.ShowDialog() + " " + progress.Visible);
        });
        Act(() =>
        {
            if (_screenshot != null)
            {
                System.Diagnostics.Process.Start("import", "-window root " + _screenshot).WaitForExit();
            }
            Step("done");
            Environment.Exit(0);
        });
    }

    /// <summary>The local group dialog: `fill` acts in it, then OK.</summary>
    private static void LocalGroupDialog(string name, Action<Form> fill)
    {
        Do(() => OpenForm("AddAdhocGroup") != null, () =>
        {
            Form dialog = OpenForm("AddAdhocGroup");
            fill(dialog);
            Step("local group " + name + " dialog " + dialog.Text + " | " + Rows(Find<DataGridView>(dialog, "dataGridViewAdhocMdnAndUri"), "NAME"));
            Click(dialog, "btnOk");
        });
    }

    /// <summary>Selects with `select`, presses Call, then talks: press to place the call, press
    /// and hold to take the floor, let go to give it back, then End.</summary>
    private static void CallAndTalk(string name, string callTypeKey, Action select, string confirm = null)
    {
        Act(() => { select(); Click(Contacts(), "btnCall"); });
        if (confirm != null)
        {
            Do(() => ExpectMessage(confirm));
        }
        // The step reports the title the check saw: the call control may retitle itself from the engine's thread.
        string ready = null;
        Do(() => (ready = CallControl().Text).StartsWith(Text("txtReadyStateMessage")) && ready.Contains(Text(callTypeKey)), () =>
        {
            Step(name + " ready: " + ready + " | " + Label("lblGroupName") + " | " + Participants());
            Press(true);
        });
        Do(() => CallStatus() == 2 && Find<Button>(CallControl(), "btnTalk").Enabled, () =>
        {
            Press(false);
            Step(name + " connected: " + CallControl().Text + " | " + Label("lblGroupName") + " | " + Participants());
            Press(true);
        });
        Do(() => Label("lblTalker") != Text("txtGenericNone"));
        Do(() => (DateTime.Now - _stepStarted).TotalSeconds > 2, () =>
        {
            Step(name + " floor taken: talker " + Label("lblTalker"));
            Press(false);
        });
        Do(() => Label("lblTalker") == Text("txtGenericNone"), () =>
        {
            Step(name + " floor released: talker " + Label("lblTalker"));
            Click(CallControl(), "btnEnd");
        });
        Do(() => CallStatus() == 0, () => Step(name + " ended: " + CallControl().Text));
    }

    private static void Act(Action action)
    {
        Do(() => true, action);
    }

    private static void Do(Func<bool> done, Action then = null)
    {
        _script.Add(new KeyValuePair<Func<bool>, Action>(done, then));
    }

    // ---- what the operator sees and does -----------------------------------------------------

    private static Form Contacts() { return Field<Form>(_console, "_frmContactsGroups"); }
    private static Form CallControl() { return Field<Form>(_console, "_frmCallControl"); }
    private static DataGridView Grid(string name) { return Field<DataGridView>(Contacts(), name); }
    private static DataGridView ContactsGrid() { return Grid("dataGridContactAndGroups"); }
    private static DataGridView GroupsGrid() { return Grid("dataGridViewGroupName"); }
    private static DataGridView LocalGroupsGrid() { return Grid("dataGridViewAdhocGroupsInfo"); }
    private static DataGridView AlertsGrid() { return Field<DataGridView>(Field<Form>(_console, "_frmAlerts"), "dataGridViewAlerts"); }
    private static string Label(string name) { return Find<Control>(CallControl(), name).Text; }

    private static string Text(string key)
    {
        return ((System.Resources.ResourceManager)Field<object>(_console, "_resourceManager")).GetString(key);
    }

    private static int CallStatus()
    {
        return DravaVel.CallContext.Instance.CurrentCallInformation.CallStatus;
    }

    /// <summary>Alert rows as "name/type/status", the type and status as their tooltips read on hover.</summary>
    private static string Alerts()
    {
        DataGridView grid = AlertsGrid();
        MethodInfo hover = typeof(DataGridView).GetMethod("OnCellMouseEnter", BindingFlags.Instance | BindingFlags.NonPublic);
        return string.Join(", ", Enumerable.Range(0, grid.RowCount).Select(r => grid.Rows[r].Cells["PeerName"].Value + string.Concat(new[] { "AlertTypeImage", "AlertStatusImage" }.Select(c =>
        {
            hover.Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns[c].Index, r) });
            return "/" + grid.Rows[r].Cells[c].ToolTipText;
        }))));
    }

    private static string Tone()
    {
        string tone;
        SubscriptionRelay.Tones.TryDequeue(out tone);
        return Path.GetFileName(tone);
    }

    private static string Participants()
    {
        return string.Join(",", Find<ComboBox>(CallControl(), "cmbBoxParticipantList").Items.Cast<object>());
    }

    private static string Toast()
    {
        Form toast = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "TaskbarNotifier" && f.Visible);
        return toast == null ? null : Field<string>(toast, "_title") + ": " + Field<string>(toast, "_content");
    }

    /// <summary>Rows of a grid as "a/b, c/d" from the named columns (all visible text columns when null).</summary>
    private static string Rows(DataGridView grid, params string[] columns)
    {
        IEnumerable<DataGridViewColumn> cols = columns == null || columns.Length == 0 || columns[0] == null
            ? grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && !(c is DataGridViewImageColumn) && !(c is DataGridViewCheckBoxColumn))
            : columns.Select(c => grid.Columns[c]);
        return string.Join(", ", Enumerable.Range(0, grid.RowCount).Select(r => string.Join("/", cols.Select(c => Convert.ToString(grid.Rows[r].Cells[c.Index].Value)))));
    }

    /// <summary>The texts of `column` that its cells show in full on the screen, as "a, b".</summary>
    private static string Shown(DataGridView grid, string column)
    {
        int c = grid.Columns[column].Index;
        return string.Join(", ", Enumerable.Range(0, grid.RowCount).Select(r => Convert.ToString(grid.Rows[r].Cells[c].Value))
            .Where((text, r) => TextRenderer.MeasureText(text, grid.Font).Width <= grid.GetCellDisplayRectangle(c, r, true).Width));
    }

    /// <summary>The index of the first row whose `column` shows `value`.</summary>
    private static int RowOf(DataGridView grid, string column, string value)
    {
        return Enumerable.Range(0, grid.RowCount).First(r => Convert.ToString(grid.Rows[r].Cells[column].Value) == value);
    }

    private static void Tick(DataGridView grid, string column, string value, bool on = true)
    {
        int row = RowOf(grid, column, value);
        grid.CurrentCell = grid.Rows[row].Cells[0];
        grid.Rows[row].Cells[0].Value = on;
        grid.Refresh();
    }

    private static void Untick(DataGridView grid, string column, string value) { Tick(grid, column, value, false); }

    /// <summary>A left click on the first cell (the checkbox) of the row whose `column` shows `value`, as the mouse gives it.</summary>
    private static void MouseClick(DataGridView grid, string column, string value)
    {
        int row = RowOf(grid, column, value);
        System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(0, row, false);
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
        foreach (string step in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
        {
            typeof(Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { e });
        }
    }

    /// <summary>A left click on the `column` cell of the row that shows `value` there, as the window system gives it: the
    /// release is queued, then the press goes to the grid (the code starts a drag of the row there, which the release ends).</summary>
    private static void NameClick(DataGridView grid, string column, string value)
    {
        int row = RowOf(grid, column, value);
        System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns[column].Index, row, false);
        IntPtr at = (IntPtr)((cell.Y + 5) << 16 | cell.X + 5);
        Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
        typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
            .Invoke(null, new object[] { grid.Handle, Enum.ToObject(msg, 0x202), IntPtr.Zero, at });
        typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { Message.Create(grid.Handle, 0x201, (IntPtr)1, at) });
    }

    private static void Tab(string page)
    {
        Find<TabControl>(Contacts(), "tabCntrlContactsGroups").SelectedTab = Field<TabPage>(Contacts(), page);
    }

    private static void Click(Control form, string button) { Find<Button>(form, button).PerformClick(); }

    private static void Menu(Form form, string menu, int item)
    {
        Field<ContextMenuStrip>(form, menu).Items[item].PerformClick();
    }

    /// <summary>Right-click on the row of `value` as the mouse gives it to the grid (it moves onto
    /// the cell, the right button goes down and up there), then the item of the menu that opened.</summary>
    private static void RowMenu(DataGridView grid, string column, string value, string menu, int item)
    {
        int row = RowOf(grid, column, value);
        System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns[column].Index, row, false);
        foreach (int message in new[] { 0x200, 0x204, 0x205 })
        {
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { Message.Create(grid.Handle, message, (IntPtr)(message == 0x200 ? 0 : 2), (IntPtr)((cell.Y + 5) << 16 | cell.X + 5)) });
        }
        ContextMenuStrip strip = Field<ContextMenuStrip>(Contacts(), menu);
        Step("right-click opens " + menu + " " + strip.Visible);
        strip.Close();
        strip.Items[item].PerformClick();
    }

    [DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr name);
    [DllImport("libX11")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
    [DllImport("libX11")] private static extern bool XTranslateCoordinates(IntPtr display, IntPtr from, IntPtr to, int x, int y, out int toX, out int toY, out IntPtr child);
    [DllImport("libX11")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
    [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr display);

    /// <summary>Whether the deepest X window shown at the centre of `control` is the control's own
    /// window or one inside it, i.e. nothing covers it on the screen.</summary>
    private static bool OnScreen(Control control)
    {
        IntPtr display = XOpenDisplay(IntPtr.Zero), root = XDefaultRootWindow(display), window = root, child, parent, children;
        System.Drawing.Point centre = control.PointToScreen(new System.Drawing.Point(control.Width / 2, control.Height / 2));
        int x, y, count;
        while (XTranslateCoordinates(display, root, window, centre.X, centre.Y, out x, out y, out child) && child != IntPtr.Zero) window = child;
        while (window != control.Handle && window != root && XQueryTree(display, window, out child, out parent, out children, out count) != 0) window = parent;
        XCloseDisplay(display);
        return window == control.Handle;
    }

    /// <summary>Right-click on the alert row of `peer` and the item of its menu.</summary>
    private static void AlertMenu(string peer, int item)
    {
        DataGridView grid = AlertsGrid();
        int row = RowOf(grid, "PeerName", peer);
        System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns["PeerName"].Index, row, false);
        grid.ClearSelection();
        grid.Rows[row].Selected = true;
        grid.CurrentCell = grid.Rows[row].Cells["PeerName"];
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Right, 1, cell.X + 5, cell.Y + 5, 0);
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { e });
        ContextMenuStrip menu = Field<ContextMenuStrip>(Field<Form>(_console, "_frmAlerts"), "contextMenuStripIPA");
        menu.Items[item].PerformClick();
        menu.Close();
    }

    /// <summary>The talk button as the mouse uses it (push and hold).</summary>
    private static void Press(bool down)
    {
        Button talk = Find<Button>(CallControl(), "btnTalk");
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 60, 60, 0);
        typeof(Control).GetMethod(down ? "OnMouseDown" : "OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(talk, new object[] { e });
    }

    private static List<Form> Messages()
    {
        return Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList();
    }

    /// <summary>The message box shown now: its text is reported and it is answered OK/Yes.</summary>
    private static bool ExpectMessage(string what)
    {
        Form box = Messages().FirstOrDefault();
        if (box == null) return false;
        string text = Field<string>(box, "msgbox_text");
        Step("message " + what + ": " + text);
        Button yes = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes" || b.Text.Replace("&", "") == "OK");
        if (yes != null) yes.PerformClick(); else box.Close();
        return true;
    }

    private static bool Control(string command)
    {
        using (TcpClient client = new TcpClient("127.0.0.1", _controlPort))
        {
            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            writer.WriteLine(command);
            _lastReply = new StreamReader(client.GetStream()).ReadLine();
            Step("server " + command + " -> " + _lastReply);
        }
        return true;
    }

    private static Form OpenForm(string typeName)
    {
        return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
    }

    private static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).First();
    }

    private static T Field<T>(object owner, string name)
    {
        for (Type t = owner.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
