using System;
using System.Drawing;
using System.Windows.Forms;
using ModuleLoader;

namespace MonitoredGroupControl
{
    /// <summary>
    /// One slot of the eight-slot monitored groups window (frmMonitoredGroups): a strip with the
    /// group name, a camp button and a close button above the call, locate and missed-call
    /// controls. The tooltips of the camp and close buttons and of the slot come from
    /// CampingLiteral, RemoveLiteral and CallActivityToolTip.
    /// </summary>
    public class CustomControl : UserControl
    {
        public Panel panelHolder;
        public ToolStrip toolStripGroup;
        public ToolStripLabel toolStripLabelGroupName;
        public ToolStripButton toolStripButtonCampOff;
        public ToolStripButton toolStripButtonClose;
        public TableLayoutPanel tableLayoutPanelControl;
        public Button btnCall;
        public Button btnLocate;
        public PictureBox pictureBoxMissedCall;
        private ToolTip toolTipActivity;
        private string _callActivityToolTip = string.Empty;

        public CustomControl()
        {
            panelHolder = new Panel();
            toolStripGroup = new ToolStrip();
            toolStripLabelGroupName = new ToolStripLabel();
            toolStripButtonCampOff = new ToolStripButton();
            toolStripButtonClose = new ToolStripButton();
            tableLayoutPanelControl = new TableLayoutPanel();
            btnCall = new Button();
            btnLocate = new Button();
            pictureBoxMissedCall = new PictureBox();
            toolTipActivity = new ToolTip();
            SuspendLayout();

            toolStripGroup.GripStyle = ToolStripGripStyle.Hidden;
            toolStripGroup.Dock = DockStyle.Top;
            // Right-aligned items stack from the right edge in collection order. The close button,
            // added before the camp button, is therefore outermost.
            toolStripButtonClose.Alignment = ToolStripItemAlignment.Right;
            toolStripButtonCampOff.Alignment = ToolStripItemAlignment.Right;
            toolStripButtonClose.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonCampOff.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripGroup.Items.AddRange(new ToolStripItem[] { toolStripLabelGroupName, toolStripButtonClose, toolStripButtonCampOff });

            // There are three equal columns: missed-call picture, call button, locate button.
            tableLayoutPanelControl.ColumnCount = 3;
            tableLayoutPanelControl.RowCount = 1;
            for (int i = 0; i < 3; i++)
            {
                tableLayoutPanelControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3F));
            }
            tableLayoutPanelControl.Dock = DockStyle.Fill;
            btnCall.Dock = DockStyle.Fill;
            btnCall.FlatStyle = FlatStyle.Flat;
            btnLocate.Dock = DockStyle.Fill;
            btnLocate.FlatStyle = FlatStyle.Flat;
            pictureBoxMissedCall.Dock = DockStyle.Fill;
            // Column indexes are fixed at 0, 1 and 2. Moving a control changes which slot the
            // picture, call and locate controls occupy.
            tableLayoutPanelControl.Controls.Add(pictureBoxMissedCall, 0, 0);
            tableLayoutPanelControl.Controls.Add(btnCall, 1, 0);
            tableLayoutPanelControl.Controls.Add(btnLocate, 2, 0);

            panelHolder.Dock = DockStyle.Fill;
            panelHolder.BorderStyle = BorderStyle.FixedSingle;
            // The Fill table is added before the Top tool strip, so the strip docks first and the
            // table fills only the area below it.
            panelHolder.Controls.Add(tableLayoutPanelControl);
            panelHolder.Controls.Add(toolStripGroup);
            Controls.Add(panelHolder);
            Name = "CustomControl";
            // The default slot size is 180 x 59 px, before the parent lays the slots out.
            Size = new Size(180, 59);
            ResumeLayout(false);
        }

        /// <summary>
        /// Set when the server deleted the slot's group; DeleteInvalidGroups empties such slots.
        /// </summary>
        public bool IsInvalidated { get; set; }

        public string CampingLiteral
        {
            // The text is kept only on the button itself, so reading it back gives the button's
            // current tooltip.
            get { return toolStripButtonCampOff.ToolTipText; }
            set { toolStripButtonCampOff.ToolTipText = value; }
        }

        public string RemoveLiteral
        {
            get { return toolStripButtonClose.ToolTipText; }
            set { toolStripButtonClose.ToolTipText = value; }
        }

        public string CallActivityToolTip
        {
            get { return _callActivityToolTip; }
            set
            {
                // Null is stored as an empty string, so the getter never returns null.
                _callActivityToolTip = value ?? string.Empty;
                toolTipActivity.SetToolTip(pictureBoxMissedCall, _callActivityToolTip);
            }
        }

        /// <summary>
        /// Colours the slot by its call state: active call, call heard, or camped and listening.
        /// </summary>
        public void HighLight(MonitorGroupState state)
        {
            // Only Active (green) and InCall (khaki) get a colour. Every other state, camped
            // included, falls back to the system control colour.
            switch (state)
            {
                case MonitorGroupState.Active:
                    panelHolder.BackColor = Color.LightGreen;
                    break;
                case MonitorGroupState.InCall:
                    panelHolder.BackColor = Color.Khaki;
                    break;
                default:
                    panelHolder.BackColor = SystemColors.Control;
                    break;
            }
        }
    }
}
