using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DravaVel;
using ModuleLoader;

namespace DispatcherUI
{
    /// <summary>
    /// Asks for the activation key of a console that is not activated. OK hands the key in
    /// txtActivationKey to the caller; Cancel ends the start.
    /// </summary>
    public class frmActivationInformation : Form
    {
        public TextBox txtActivationKey;
        private Label lblActivationKey;
        private Button btnOK;
        private Button btnCancel;

        public frmActivationInformation()
        {
            lblActivationKey = new Label();
            txtActivationKey = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            lblActivationKey.AutoSize = false;
            lblActivationKey.Location = new Point(12, 12);
            lblActivationKey.Size = new Size(360, 34);
            lblActivationKey.Name = "lblActivationKey";

            txtActivationKey.Location = new Point(12, 50);
            txtActivationKey.Size = new Size(360, 20);
            txtActivationKey.Name = "txtActivationKey";
            txtActivationKey.TextChanged += new EventHandler(txtActivationKey_TextChanged);

            btnOK.Location = new Point(216, 84);
            btnOK.Size = new Size(75, 25);
            btnOK.Name = "btnOK";
            btnOK.DialogResult = DialogResult.OK;
            // OK stays disabled until the key contains something other than white space.
            btnOK.Enabled = false;

            btnCancel.Location = new Point(297, 84);
            btnCancel.Size = new Size(75, 25);
            btnCancel.Name = "btnCancel";
            btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(384, 121);
            Controls.Add(lblActivationKey);
            Controls.Add(txtActivationKey);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmActivationInformation";
            ResumeLayout(false);
            PerformLayout();
        }

        public void setResourceManager(ref ResourceManager resourceManager)
        {
            Text = resourceManager.GetString("txtMessageBoxCaptionActivation");
            lblActivationKey.Text = resourceManager.GetString("txtActivationKeyLabel");
            btnOK.Text = resourceManager.GetString("txtMessageBoxOKButton");
            btnCancel.Text = resourceManager.GetString("txtMessageBoxCancelButton");
            // Clearing the text re-disables OK through TextChanged when the form is used again.
            txtActivationKey.Text = string.Empty;
        }

        public void ApplyFontSettings(Font headerFont, Font applicationFont)
        {
            Font = applicationFont;
            lblActivationKey.Font = headerFont;
        }

        private void txtActivationKey_TextChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = txtActivationKey.Text.Trim().Length > 0;
        }
    }

    /// <summary>
    /// Tells of a client or device update from the licence server (LCMS): the message, More info
    /// (opens the URL), Upgrade (asks the engine to run the upgrade) and "don't show again" for
    /// the kinds that may be silenced (kept in the LcmsDontShw*MsgFlag settings).
    /// </summary>
    public class frmClientUpGradeNtfy : Form
    {
        private readonly IUIInterface _uiInterface;
        private readonly ResourceManager _resourceManager;
        private LCMSParams _lcmsParams;
        private TextBox txtMessage;
        private CheckBox chkDontShow;
        private Button btnMoreInfo;
        private Button btnUpgrade;
        private Button btnDismiss;

        public frmClientUpGradeNtfy(IUIInterface uiInterface, ResourceManager resourceManager)
        {
            _uiInterface = uiInterface;
            _resourceManager = resourceManager;
            txtMessage = new TextBox();
            chkDontShow = new CheckBox();
            btnMoreInfo = new Button();
            btnUpgrade = new Button();
            btnDismiss = new Button();
            SuspendLayout();

            txtMessage.Multiline = true;
            txtMessage.ReadOnly = true;
            txtMessage.ScrollBars = ScrollBars.Vertical;
            txtMessage.Location = new Point(12, 12);
            txtMessage.Size = new Size(400, 110);
            chkDontShow.Location = new Point(12, 130);
            chkDontShow.Size = new Size(400, 20);
            btnMoreInfo.Location = new Point(175, 158);
            btnUpgrade.Location = new Point(256, 158);
            btnDismiss.Location = new Point(337, 158);
            btnMoreInfo.Click += new EventHandler(btnMoreInfo_Click);
            btnUpgrade.Click += new EventHandler(btnUpgrade_Click);
            btnDismiss.Click += new EventHandler(btnDismiss_Click);
            foreach (Button button in new[] { btnMoreInfo, btnUpgrade, btnDismiss })
            {
                button.Size = new Size(75, 25);
            }

            Controls.AddRange(new Control[] { txtMessage, chkDontShow, btnMoreInfo, btnUpgrade, btnDismiss });
            ClientSize = new Size(424, 195);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmClientUpGradeNtfy";
            ResumeLayout(false);
        }

        public DialogResult ShowDialog(LCMSParams lcmsParams)
        {
            _lcmsParams = lcmsParams;
            Text = _resourceManager.GetString("txtLCMS_Settings_pnlHdr_ImpMsg");
            txtMessage.Text = lcmsParams.Message;
            btnMoreInfo.Text = _resourceManager.GetString("txtLCMS_Settings_btnText_MoreInfo");
            btnUpgrade.Text = _resourceManager.GetString("txtLCMS_Settings_btnText_Upgrade");
            btnDismiss.Text = _resourceManager.GetString("txtMessageBoxCancelButton");
            chkDontShow.Text = _resourceManager.GetString("txtLCMS_DontShowAgain");
            // The check box starts from the saved setting, so leaving it unchanged writes nothing.
            chkDontShow.Checked = lcmsParams.chkClientSelected;
            btnMoreInfo.Visible = !string.IsNullOrEmpty(lcmsParams.MoreInfoURL);
            // A device update can only be read about; the console itself is not upgraded.
            btnUpgrade.Visible = lcmsParams.EventType != LCMSEventType.LCMS_DEVICE_UPDATE;
            // Kinds that have no setting hide the check box and never save it.
            chkDontShow.Visible = DontShowFlag(lcmsParams.EventType) != null;
            // When the UI interface is not a window, the dialog has no explicit owner.
            return ShowDialog(_uiInterface as IWin32Window);
        }

        private static string DontShowFlag(LCMSEventType eventType)
        {
            switch (eventType)
            {
                case LCMSEventType.LCMS_DEVICE_UPDATE:
                    return "LcmsDontShwDeviceMsgFlag";
                case LCMSEventType.LCMS_CLIENT_UPDATE:
                    return "LcmsDontShwClientMsgFlag";
                case LCMSEventType.LCMS_AVAILABLE_UPDATE:
                    return "LcmsDontShwUpdateAvailMsgFlag";
                default:
                    return null;
            }
        }

        private void SaveDontShowFlag()
        {
            string flag = DontShowFlag(_lcmsParams.EventType);
            // The setting is written only when the box changed, as "1" or "0". Closing with the
            // title bar button skips this step.
            if (flag != null && chkDontShow.Checked != _lcmsParams.chkClientSelected)
            {
                _uiInterface.GetModuleLoader().GetDBInterface().UpdateParamValues(flag, chkDontShow.Checked ? "1" : "0", null);
            }
        }

        private void btnMoreInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // The URL is opened with its default handler. A failure is logged and the dialog
                // stays open.
                System.Diagnostics.Process.Start(_lcmsParams.MoreInfoURL);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, ex.ToString());
            }
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            SaveDontShowFlag();
            // The upgrade request is sent before the dialog closes. Setting DialogResult closes
            // the modal form.
            _uiInterface.postEngineNotification(Command.CTRL_VLDTPROG_UPGRADE, "");
            DialogResult = DialogResult.OK;
        }

        private void btnDismiss_Click(object sender, EventArgs e)
        {
            SaveDontShowFlag();
            DialogResult = DialogResult.Cancel;
        }
    }

    public enum enumButtons
    {
        OK,
        ContinueCancel
    }

    public enum enumIcon
    {
        None,
        Information,
        Question,
        Warning,
        Error
    }

    /// <summary>
    /// None (0) when the box was closed without a choice.
    /// </summary>
    public enum enumDialogResult
    {
        None = 0,
        OK,
        Continue,
        Cancel
    }

    /// <summary>
    /// Message box of a given width with Continue/Cancel buttons, as the on-demand location
    /// questions need (the standard box has no Continue button).
    /// </summary>
    public static class CustomMbxODL
    {
        private static string _continueText = "Continue";
        private static string _cancelText = "Cancel";
        private static string _okText = "OK";

        public static void SetResourcesToCustomMbxODL(ResourceManager resourceManager)
        {
            // A missing resource keeps the text that was already set, so the defaults survive.
            _continueText = resourceManager.GetString("txtApplicationContinue") ?? _continueText;
            _cancelText = resourceManager.GetString("txtMessageBoxCancelButton") ?? _cancelText;
            _okText = resourceManager.GetString("txtMessageBoxOKButton") ?? _okText;
        }

        public static enumDialogResult Show(string text, string caption, enumButtons buttons, enumIcon icon, int width)
        {
            using (Form box = new Form())
            {
                enumDialogResult result = enumDialogResult.None;
                PictureBox picture = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32), Image = IconOf(icon) };
                // Text wraps at the clamped width plus 150. A width of 100 is treated as 150,
                // which gives a 300-pixel label in a 360-pixel-wide box.
                Label label = new Label { Location = new Point(52, 12), AutoSize = true, MaximumSize = new Size(Math.Max(width, 150) + 150, 0), Text = text };
                FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                if (buttons == enumButtons.ContinueCancel)
                {
                    Button cancel = new Button { Text = _cancelText };
                    cancel.Click += (s, e) => { result = enumDialogResult.Cancel; box.Close(); };
                    Button proceed = new Button { Text = _continueText };
                    proceed.Click += (s, e) => { result = enumDialogResult.Continue; box.Close(); };
                    // Right-to-left flow places the first button added at the far right: Cancel on
                    // the right, Continue to its left.
                    buttonPanel.Controls.Add(cancel);
                    buttonPanel.Controls.Add(proceed);
                    // Esc clicks Cancel. Closing with the title bar button leaves the result at
                    // None.
                    box.CancelButton = cancel;
                }
                else
                {
                    Button ok = new Button { Text = _okText };
                    ok.Click += (s, e) => { result = enumDialogResult.OK; box.Close(); };
                    buttonPanel.Controls.Add(ok);
                    // This variant has no cancel button, so Esc does nothing and the title bar
                    // button gives None.
                    box.AcceptButton = ok;
                }
                box.Text = caption;
                box.Controls.Add(picture);
                box.Controls.Add(label);
                box.Controls.Add(buttonPanel);
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.MaximizeBox = false;
                box.MinimizeBox = false;
                box.ShowInTaskbar = false;
                box.StartPosition = FormStartPosition.CenterParent;
                // The height is at least the 32-pixel icon plus 66 for the top margin, the
                // 36-pixel button panel and spacing.
                box.ClientSize = new Size(Math.Max(width, 150) + 210, Math.Max(label.PreferredHeight, 32) + 66);
                box.ShowDialog();
                // The result is set by the click handlers before Close ends ShowDialog.
                return result;
            }
        }

        private static Image IconOf(enumIcon icon)
        {
            switch (icon)
            {
                case enumIcon.Information:
                    return SystemIcons.Information.ToBitmap();
                case enumIcon.Question:
                    return SystemIcons.Question.ToBitmap();
                case enumIcon.Warning:
                    return SystemIcons.Warning.ToBitmap();
                case enumIcon.Error:
                    return SystemIcons.Error.ToBitmap();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Filters the UI thread's messages while the console runs: F1 in any of its other windows
    /// (dialogs, floating panels) opens the help page as F1 in the main window does.
    /// </summary>
    public static class KnWinProcHandler
    {
        private const int WM_KEYDOWN = 0x0100;
        private static HelpKeyFilter _filter;

        public static void Hook()
        {
            // Calling this more than once adds only one filter.
            if (_filter == null)
            {
                _filter = new HelpKeyFilter();
                Application.AddMessageFilter(_filter);
            }
        }

        public static void Unhook()
        {
            if (_filter != null)
            {
                Application.RemoveMessageFilter(_filter);
                _filter = null;
            }
        }

        private class HelpKeyFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                // WParam holds the virtual key code alone, so Shift+F1 and Ctrl+F1 match as well.
                if (m.Msg != WM_KEYDOWN || (Keys)(int)m.WParam != Keys.F1)
                {
                    return false;
                }
                IUIInterface uiInterface = CModuleLoader.GetModuleLoader().GetUIInterface();
                // The main window and the case where no console form is active are left to normal
                // handling.
                if (uiInterface == null || Form.ActiveForm == null || Form.ActiveForm == uiInterface as Form)
                {
                    return false;
                }
                uiInterface.openHelpPage();
                // Returning true consumes the key, so the active window never receives this F1.
                return true;
            }
        }
    }
}
