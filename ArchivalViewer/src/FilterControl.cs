/*
 * Builds a filter panel with direction and type combo boxes, name and phone-id text boxes, a
 * from/to date pair and find, reset and export buttons, and exposes most of those controls as
 * public fields. SetResources has to run first: it stores the ResourceManager, localizes the
 * labels, sets the button images and tooltips, and fills both combo boxes for either call logs or
 * alerts. Dates are picked in narrow DateTimePickers that the calendar buttons open with a
 * simulated Alt+Down. The CloseUp handlers then copy the chosen date into read-only text boxes and
 * keep from no later than to. ResetDataFormats rewrites those texts when Utility.DateFormat
 * changes.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;

using ImageComboBox;

namespace ArchivalViewer
{
    public partial class FilterControl : UserControl
    {
        #region Data Members
        /// <summary>
        /// Kept for SetCallTypeComboBox and SetDirectinComboBox, which read their icons from it. It
        /// is null until SetResources assigns it, so those two methods only work when called from
        /// there.
        /// </summary>
        private ResourceManager m_resourceManager;
        /// <summary>
        /// Call-type texts become the cmbxType item texts when the filter type is CallLogs.
        /// </summary>
        private string m_strCallTypeAny;
        private string m_strCallTypeOneToOne;
        private string m_strCallTypePreArrqanged;
        private string m_strCallTypeAdhoc;
        private string m_strCallTypeBroadcast;
        /// <summary>
        /// Alert-type texts become the cmbxType item texts when the filter type is Alerts.
        /// </summary>
        private string m_strAlertTypeAny;
        private string m_strAlertTypeIPA;
        private string m_strAlertTypeOneToOne;
        private string m_strAlertTypePreArrqanged;
        private string m_strAlertTypeBroadcastGroupMissedCall;
        private string m_strAlertTypeAdhoc;
        /// <summary>
        /// Direction texts are assigned in SetResources, but SetDirectinComboBox reads its item
        /// texts straight from the resource manager rather than from these fields.
        /// </summary>
        private string m_strDirectionAny;
        private string m_strDirectionIncoming;
        private string m_strDirectionOutgoing;
        /// <summary>
        /// The format shared by the pickers and the from/to text boxes. The text in those boxes is
        /// written with it, and ResetDataFormats parses the text back with it. It is null until
        /// SetResources runs.
        /// </summary>
        private string m_strDateFormat;
        /// <summary>
        /// Public so other code can reuse the export icon. SetResources loads it and also uses it
        /// as pbExport's background.
        /// </summary>
        public Image m_imgExport;
        #endregion

        #region Constructor & Destructor
        
        /// <summary>
        /// Call-type and direction texts start as empty strings so the combo items never carry null
        /// text before SetResources; the alert-type texts stay null until SetResources runs with
        /// Alerts.
        /// </summary>
        public FilterControl()
        {
            InitializeComponent();
            m_strCallTypeOneToOne = "";
            m_strCallTypePreArrqanged = "";
            m_strCallTypeAdhoc = "";
            m_strDirectionIncoming = "";
            m_strDirectionOutgoing = "";
            m_strCallTypeAny = "";
            m_strDirectionAny = "";
            m_strCallTypeBroadcast = "";
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Must run before the control is used: it fills both combo boxes and sets m_strDateFormat,
        /// which ResetDataFormats and the CloseUp handlers rely on. tFilterType must be CallLogs or
        /// Alerts.
        /// </summary>
        public void SetResources(ref ResourceManager tResourceManager, FilterType tFilterType)
        {
            m_resourceManager = tResourceManager;

            // The direction texts and the type label are set before the branch, so they are filled
            // even when tFilterType matches neither case.
            m_strDirectionIncoming = m_resourceManager.GetString("txtGenericDirectionIncoming");
            m_strDirectionOutgoing = m_resourceManager.GetString("txtGenericDirectionOutgoing");
            m_strDirectionAny = m_resourceManager.GetString("txtGenericSelectAny");
            lblType.Text = m_resourceManager.GetString("txtGenericType");
            if (tFilterType == FilterType.CallLogs)
            {
                m_strDirectionIncoming = m_resourceManager.GetString("txtGenericDirectionIncoming");
                m_strDirectionOutgoing = m_resourceManager.GetString("txtGenericDirectionOutgoing");
                m_strDirectionAny = m_resourceManager.GetString("txtGenericSelectAny");
                m_strCallTypeAny = m_resourceManager.GetString("txtGenericSelectAny");
                m_strCallTypeOneToOne = m_resourceManager.GetString("txtGenericCallTypeOneToOneCall");
                m_strCallTypePreArrqanged = m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");
                m_strCallTypeAdhoc = m_resourceManager.GetString("txtGenericCallTypeAdhocCall");
                m_strCallTypeBroadcast = m_resourceManager.GetString("txtLogsFilterTypeBroadcast");
                lblDirection.Text = m_resourceManager.GetString("txtGenericDirection");
                lblName.Text = m_resourceManager.GetString("txtGenericName");
                lblMDN.Text = m_resourceManager.GetString("txtGenericPhoneId");
                lblType.Text = m_resourceManager.GetString("txtGenericType");
            }
            else if (tFilterType == FilterType.Alerts)
            {
                m_strDirectionIncoming = m_resourceManager.GetString("txtGenericDirectionIncoming");
                m_strDirectionOutgoing = m_resourceManager.GetString("txtGenericDirectionOutgoing");
                m_strDirectionAny = m_resourceManager.GetString("txtGenericSelectAny");
                m_strAlertTypeAny = m_resourceManager.GetString("txtGenericSelectAny");
                m_strAlertTypeIPA = m_resourceManager.GetString("txtGenericAlertTypeIpaAlert");
                m_strAlertTypeOneToOne = m_resourceManager.GetString("txtGenericAlertTypeOneToOneMissedCallAlert");
                m_strAlertTypeAdhoc = m_resourceManager.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert");
                m_strAlertTypePreArrqanged = m_resourceManager.GetString("txtGenericAlertTypeGroupMissedCallAlert");
                m_strAlertTypeBroadcastGroupMissedCall = m_resourceManager.GetString("txtGenericAlertTypeBroadcastGroupMissedCallAlert");
                lblDirection.Text = m_resourceManager.GetString("txtGenericDirection");
                lblName.Text = m_resourceManager.GetString("txtGenericName");
                lblMDN.Text = m_resourceManager.GetString("txtGenericPhoneId");
                lblType.Text = m_resourceManager.GetString("txtGenericType");
            }
            lblToDate.Text = m_resourceManager.GetString("txtFilterControllblToDate");
            lblFromDate.Text = m_resourceManager.GetString("txtFilterControllblFromDate");

            // GetObject returns an object, so each resource image is cast to Image. Stretch layout
            // scales it to the 34x30 button.
            this.btnFind.BackgroundImage = (Image)m_resourceManager.GetObject("LogsFilter");
            this.btnFind.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip((Control)this.btnFind, m_resourceManager.GetString("txtFilterControlbtnFind"));
            btnFind.AccessibleDescription = m_resourceManager.GetString("txtFilterControlbtnFind");

            this.btnReset.BackgroundImage = (Image)m_resourceManager.GetObject("ResetLogs");
            this.btnReset.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip((Control)this.btnReset, m_resourceManager.GetString("txtDataTool_Reset_Ttp"));
            btnReset.AccessibleDescription = m_resourceManager.GetString("txtDataTool_Reset_Ttp");

            // A chained assignment gives both calendar buttons the same icon and layout in one
            // statement.
            this.btnTodate.BackgroundImage = this.btnFromDate.BackgroundImage = (Image)m_resourceManager.GetObject("CalendarIcon");
            this.btnTodate.BackgroundImageLayout = this.btnFromDate.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip((Control)this.btnFromDate, m_resourceManager.GetString("txtSelectDate"));
            btnTodate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");

            this.btnTodate.BackgroundImage = (Image)m_resourceManager.GetObject("CalendarIcon");
            this.btnTodate.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip((Control)this.btnTodate, m_resourceManager.GetString("txtSelectDate"));
            btnFromDate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");

            this.m_imgExport = (Image)m_resourceManager.GetObject("ExportToExcel");
            this.pbExport.BackgroundImage = this.m_imgExport;
            this.pbExport.BackgroundImageLayout = ImageLayout.Stretch;
            pbExport.AccessibleDescription = m_resourceManager.GetString("frmLogsExport");

            // Runs after m_resourceManager and the type texts are set, because both fill methods
            // read from them.
            SetDirectinComboBox();
            SetCallTypeComboBox(tFilterType);

            // Both lists must be non-empty here. With a FilterType other than CallLogs or Alerts,
            // cmbxType stays empty and setting index 0 throws ArgumentOutOfRangeException.
            cmbxType.SelectedIndex = 0;
            cmbxDirection.SelectedIndex = 0;

            // DropDownList limits the user to the listed items, so SelectedIndex always points at
            // a known entry and never at typed text.
            cmbxType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbxDirection.DropDownStyle = ComboBoxStyle.DropDownList;

            //Set Date format
            m_strDateFormat = Utility.DateFormat;
            // CustomFormat only takes effect when Format is Custom, so both pickers set the format
            // and then switch Format to Custom.
            dtpFromDate.CustomFormat = m_strDateFormat;
            dtpToDate.CustomFormat = m_strDateFormat;
            dtpFromDate.Format = DateTimePickerFormat.Custom;
            dtpToDate.Format = DateTimePickerFormat.Custom;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces cmbxType's image list and items for the given filter type. A type other than
        /// CallLogs or Alerts leaves the list empty.
        /// </summary>
        private void SetCallTypeComboBox(FilterType tFilterType)
        {
            // Clearing first means a second SetResources call replaces the items rather than
            // appending a duplicate set.
            cmbxType.Items.Clear();

            if (tFilterType == FilterType.CallLogs)
            {
                // A fresh ImageList is built on each call. Every image is scaled to 112x112, and
                // items refer to images by their position in this list.
                ImageList imgLstCmbxType = new ImageList();
                imgLstCmbxType.ImageSize = new Size(112, 112);
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("LogFilterTypeAny"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("onetoonecall"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("GroupCall"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("AdhocCall"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("imgBroadcastCall"));
                this.cmbxType.ImageList = imgLstCmbxType;

                // For call logs, SelectedIndex and ImageIndex differ. The items are added as Any
                // (0), one-to-one (1), adhoc (2, image 3), prearranged (3, image 2), broadcast
                // (4). So SelectedIndex 2 means adhoc even though the prearranged icon sits at
                // image 2.
                ImageComboBox.ImageComboBoxItem dispatcherImageItemOpOne = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemOpOne.Text = m_strCallTypeAny;
                dispatcherImageItemOpOne.ImageIndex = 0;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemOne = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemOne.Text = m_strCallTypeOneToOne;
                dispatcherImageItemOne.ImageIndex = 1;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemThree = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemThree.Text = m_strCallTypeAdhoc;
                dispatcherImageItemThree.ImageIndex = 3;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemTwo = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemTwo.Text = m_strCallTypePreArrqanged;
                dispatcherImageItemTwo.ImageIndex = 2;

                //Broadcast
                ImageComboBox.ImageComboBoxItem dispatcherImageItemFive = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemFive.Text = m_strCallTypeBroadcast;
                dispatcherImageItemFive.ImageIndex = 4;

                cmbxType.Items.Add(dispatcherImageItemOpOne);
                cmbxType.Items.Add(dispatcherImageItemOne);
                cmbxType.Items.Add(dispatcherImageItemThree);
                cmbxType.Items.Add(dispatcherImageItemTwo);
                cmbxType.Items.Add(dispatcherImageItemFive);
            }
            else if (tFilterType == FilterType.Alerts)
            {
                // The alert list holds six images. Adhoc (SelectedIndex 3) uses image 4 and
                // prearranged (SelectedIndex 4) uses image 3, so the positions do not match here
                // either.
                ImageList imgLstCmbxType = new ImageList();
                imgLstCmbxType.ImageSize = new Size(112, 112);
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("LogFilterTypeAny"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("IPA"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("CallAlert"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("GroupMissedCallIcon"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("AdhocGroupMissedCallIcon"));
                imgLstCmbxType.Images.Add((Image)m_resourceManager.GetObject("imgBroadcastGroupMissedCallIcon"));
                this.cmbxType.ImageList = imgLstCmbxType;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemOpOne = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemOpOne.Text = m_strAlertTypeAny;
                dispatcherImageItemOpOne.ImageIndex = 0;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemOne = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemOne.Text = m_strAlertTypeIPA;
                dispatcherImageItemOne.ImageIndex = 1;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemTwo = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemTwo.Text = m_strAlertTypeOneToOne;
                dispatcherImageItemTwo.ImageIndex = 2;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemThree = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemThree.Text = m_strAlertTypeAdhoc;
                dispatcherImageItemThree.ImageIndex = 4;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemFour = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemFour.Text = m_strAlertTypePreArrqanged;
                dispatcherImageItemFour.ImageIndex = 3;

                ImageComboBox.ImageComboBoxItem dispatcherImageItemFive = new ImageComboBox.ImageComboBoxItem();
                dispatcherImageItemFive.Text = m_strAlertTypeBroadcastGroupMissedCall;
                dispatcherImageItemFive.ImageIndex = 5;

                // Alert items take SelectedIndex 0 to 5 in this order.
                cmbxType.Items.Add(dispatcherImageItemOpOne);
                cmbxType.Items.Add(dispatcherImageItemOne);
                cmbxType.Items.Add(dispatcherImageItemTwo);
                cmbxType.Items.Add(dispatcherImageItemThree);
                cmbxType.Items.Add(dispatcherImageItemFour);
                cmbxType.Items.Add(dispatcherImageItemFive);
            }
        }

        /// <summary>
        /// Fills cmbxDirection with Any, Incoming and Outgoing, which take SelectedIndex 0, 1 and 2
        /// and use images 0, 1 and 2. The list is the same for both filter types.
        /// </summary>
        private void SetDirectinComboBox()
        {
            // Clearing first keeps repeated calls from stacking duplicate entries.
            cmbxDirection.Items.Clear();

            ImageList imgLstCmbxTime = new ImageList();
            imgLstCmbxTime.ImageSize = new Size(112, 112);
            imgLstCmbxTime.Images.Add((Image)m_resourceManager.GetObject("LogFilterTypeAny"));
            imgLstCmbxTime.Images.Add((Image)m_resourceManager.GetObject("Incoming"));
            imgLstCmbxTime.Images.Add((Image)m_resourceManager.GetObject("Outgoing"));
            this.cmbxDirection.ImageList = imgLstCmbxTime;

            ImageComboBox.ImageComboBoxItem dispatcherImageItem_Any = new ImageComboBox.ImageComboBoxItem();
            dispatcherImageItem_Any.Text = m_resourceManager.GetString("txtGenericSelectAny");
            dispatcherImageItem_Any.ImageIndex = 0;

            ImageComboBox.ImageComboBoxItem dispatcherImageItem_Incoming = new ImageComboBox.ImageComboBoxItem();
            dispatcherImageItem_Incoming.Text = m_resourceManager.GetString("txtGenericDirectionIncoming");
            dispatcherImageItem_Incoming.ImageIndex = 1;

            ImageComboBox.ImageComboBoxItem dispatcherImageItem_Outgoing = new ImageComboBox.ImageComboBoxItem();
            dispatcherImageItem_Outgoing.Text = m_resourceManager.GetString("txtGenericDirectionOutgoing");
            dispatcherImageItem_Outgoing.ImageIndex = 2;

            cmbxDirection.Items.Add(dispatcherImageItem_Any);
            cmbxDirection.Items.Add(dispatcherImageItem_Incoming);
            cmbxDirection.Items.Add(dispatcherImageItem_Outgoing);
        }

        /// <summary>
        /// In the designer this handler is attached to txtFromDate's KeyPress. Control characters
        /// such as backspace also pass the check.
        /// </summary>
        private void txtName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Reject characters other than letters, digits, space, underscore and hyphen.
            if (!(Char.IsLetterOrDigit(e.KeyChar) || Char.IsControl(e.KeyChar) || e.KeyChar == ' ' || e.KeyChar == '_' || e.KeyChar == '-'))
            {
                // Setting Handled stops the character from reaching the text box.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-expresses the date text in the current Utility.DateFormat. The texts are parsed with
        /// the old m_strDateFormat before that field is overwritten, and reversing the order would
        /// parse with the new format. For example, with an old format of MM/dd/yy and a new one of
        /// dd/MM/yyyy, "07/12/13" parses as 12 July 2013 and becomes "12/07/2013".
        /// </summary>
        public void ResetDataFormats()
        {
            // An empty or blank box is skipped. Otherwise ParseExact throws FormatException when
            // the text does not match m_strDateFormat exactly.
            if (!string.IsNullOrEmpty(txtFromDate.Text.Trim()))
            {
                DateTime filterDate = DateTime.ParseExact(txtFromDate.Text.Trim(), m_strDateFormat, CultureInfo.CurrentCulture);
                txtFromDate.Text = filterDate.ToString(Utility.DateFormat);
            }

            if (!string.IsNullOrEmpty(txtToDate.Text.Trim()))
            {
                DateTime filterDate = DateTime.ParseExact(txtToDate.Text.Trim(), m_strDateFormat, CultureInfo.CurrentCulture);
                txtToDate.Text = filterDate.ToString(Utility.DateFormat);
            }

            //Set Date format.
            m_strDateFormat = Utility.DateFormat;
            // The pickers get the new format too, so the next CloseUp writes text in the format
            // that the next reset will parse.
            dtpFromDate.CustomFormat = m_strDateFormat;
            dtpToDate.CustomFormat = m_strDateFormat;
            dtpFromDate.Format = DateTimePickerFormat.Custom;
            dtpToDate.Format = DateTimePickerFormat.Custom;
        }
        #endregion
         
        /// <summary>
        /// In the designer this handler is attached to txtToDate's KeyPress. It applies the same
        /// character rule as txtName_KeyPress.
        /// </summary>
        private void txtMDN_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(Char.IsLetterOrDigit(e.KeyChar) || Char.IsControl(e.KeyChar) || e.KeyChar == ' ' || e.KeyChar == '_' || e.KeyChar == '-'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs when the from-date calendar closes. The result goes into txtFromDate, and a pick
        /// later than the to date is clamped to it.
        /// </summary>
        private void dtpFromDate_CloseUp(object sender, EventArgs e)
        {
            // An empty to-date text means there is no upper bound yet, so any picked date is
            // accepted.
            if (string.IsNullOrEmpty(this.txtToDate.Text))
            {
                this.txtFromDate.Text = dtpFromDate.Value.ToString(m_strDateFormat);
            }
            else
            {
                DateTime dtFromDate = this.dtpFromDate.Value;
                // The comparison uses the pickers' Value dates and not the text, with the time of
                // day dropped. For example, a from pick of the 15th against a to value of the 10th
                // falls into the else branch.
                if (dtFromDate.Date <= this.dtpToDate.Value.Date)
                {
                    this.txtFromDate.Text = dtpFromDate.Value.ToString(m_strDateFormat);
                }
                else
                {
                    // Clamps the from date to the to date by copying both the picker value and the
                    // already formatted text, so the two boxes then show the same day.
                    this.dtpFromDate.Value = this.dtpToDate.Value;
                    txtFromDate.Text = txtToDate.Text;
                }
            }
            // Moves focus off the picker to the type combo box.
            cmbxType.Focus();
        }

        /// <summary>
        /// Mirrors dtpFromDate_CloseUp from the other side: an empty from box lets any date
        /// through, and a to date earlier than the from date is raised to it.
        /// </summary>
        private void dtpToDate_CloseUp(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtFromDate.Text))
            {
                txtToDate.Text = dtpToDate.Value.ToString(m_strDateFormat);
            }
            else
            {
                DateTime dtFromDate = this.dtpFromDate.Value;
                if (dtFromDate.Date <= this.dtpToDate.Value.Date)
                {
                    txtToDate.Text = dtpToDate.Value.ToString(m_strDateFormat);
                }
                else
                {
                    // Copies the from picker's value and text into the to side, so the range
                    // collapses to a single day.
                    dtpToDate.Value = this.dtpFromDate.Value;
                    txtToDate.Text = txtFromDate.Text;
                }
            }
            // Moves focus on to the find button after a to date is chosen.
            btnFind.Focus();
        }

        /// <summary>
        /// Resets the picker to the current moment each time it gains focus. A calendar opened
        /// through the button or the Enter key therefore starts on today, not on the previous pick.
        /// </summary>
        private void dtpToDate_Enter(object sender, EventArgs e)
        {
            dtpToDate.Value = DateTime.Now;
        }

        private void dtpFromDate_Enter(object sender, EventArgs e)
        {
            dtpFromDate.Value = DateTime.Now;
        }

        /// <summary>
        /// The picker is only 10 pixels wide and sits in the same small panel as this button, so
        /// the button is how the calendar gets opened.
        /// </summary>
        private void btnFromDate_Click(object sender, EventArgs e)
        {
            dtpFromDate.Select();
            // Select moves focus to the picker first so that the simulated Alt+Down, the standard
            // key for opening a DateTimePicker's calendar, reaches it.
            SendKeys.Send("%{DOWN}");
        }

        private void btnTodate_Click(object sender, EventArgs e)
        {
            dtpToDate.Select();
            SendKeys.Send("%{DOWN}");
        }

        /// <summary>
        /// Pressing Enter while the from picker has focus opens its calendar in the same way as the
        /// calendar button.
        /// </summary>
        private void dtpFromDate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                dtpFromDate.Select();
                SendKeys.Send("%{DOWN}");
            }
        }

        /// <summary>
        /// Pressing Enter on the to picker opens its calendar, matching btnTodate_Click.
        /// </summary>
        private void dtpToDate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                dtpToDate.Select();
                SendKeys.Send("%{DOWN}");
            }
        }
    }
}
