/*
 * Sets up a WinForms filter bar that narrows log lists by direction, type, name, phone id and a
 * date range, for call, alert or audit logs. The host constructs the control and then must call
 * SetResources once. That call pulls localized texts and images from the given ResourceManager,
 * fills the two image combo boxes for the chosen filter type, selects their first entries and
 * reads the DATEFORMAT parameter through the module loader's database interface. Dates are picked
 * through small DateTimePickers hidden behind calendar buttons, and their CloseUp handlers write
 * the chosen date into read-only text boxes while keeping the from date no later than the to date.
 * The host reads the public child controls directly.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using System.Text;
using System.Windows.Forms;

namespace DispatcherUI
{
    public partial class FilterControl : UserControl
    {
        private DravaVel.IUIInterface m_tUIInterface;
        /// <summary>
        /// Taken from the UI interface in SetResources and used there and in ResetDateFormat to
        /// read DATEFORMAT. It is null until SetResources runs, so ResetDateFormat must not be
        /// called before it.
        /// </summary>
        private ModuleLoader.IModuleLoader m_tModuleLoader;

        #region resourceStrings
        /// <summary>
        /// Source of every label text, tooltip, combo item text and button image, assigned in
        /// SetResources; every other lookup in this class goes through it.
        /// </summary>
        private System.Resources.ResourceManager m_resourceManager;
        /// <summary>
        /// Call type texts: the constructor sets them to empty strings, and SetResources loads them
        /// only when the filter type is CallLogs.
        /// </summary>
        private string m_strCallTypeOneToOne;
        private string m_strCallTypePreArrqanged;
        private string m_strCallTypeAdhoc;
        private string m_strCallTypeAny;
        private string _callTypeBroadcast;

        /// <summary>
        /// Audit type texts, loaded only for AuditLogs; otherwise they stay null.
        /// </summary>
        private string m_strAuditTypeAll;
        private string m_strAuditTypeLocalEvents;
        private string m_strAuditTypeServerEvents;
        private string m_strAuditTypeNetworkEvents;

        private string m_strDirectionIncoming;
        private string m_strDirectionOutgoing;
        private string m_strDirectionAny;

        private ToolStripMenuItem m_tsmSaveAsWinWord;
        private ToolStripMenuItem m_tsmSaveAsPdf;
        private ToolStripMenuItem m_tsmSaveAsCsv;

        /// <summary>
        /// Alert type texts, loaded only for AlertLogs; otherwise they stay null.
        /// </summary>
        private string m_strAlertTypeAny;
        private string m_strAlertTypeIPA;
        private string m_strAlertTypeOneToOne;
        private string m_strAlertTypePreArrqanged;
        private string m_strAlertTypeBroadcastGroupMissedCall;
        private string m_strAlertTypeAdhoc;
        #endregion

        /// <summary>
        /// Pattern read from the DATEFORMAT parameter. It serves both as the pickers' CustomFormat
        /// and for rendering chosen dates into txtFromDate and txtToDate, so both places show the
        /// same pattern.
        /// </summary>
        private string m_strDateFormat;

        public System.Drawing.Image m_imgExport;

        /// <summary>
        /// Built by the combo setup methods and assigned to cmbxType or cmbxDirection; each combo
        /// item's ImageIndex is a position in the list held by its own box.
        /// </summary>
        ImageList _imgListCallLogs;
        ImageList _imgListAlertLogs;
        ImageList _imgListDirection;

        
        
        /// <summary>
        /// Builds the designer layout and blanks the call type and direction texts; the combo boxes
        /// stay empty until SetResources fills them.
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
            _callTypeBroadcast = "";
        }

       

        /// <summary>
        /// Must be called once after construction, before the filter is used. tFilterType picks
        /// which type texts and labels load and which items cmbxType gets. Only CallLogs, AlertLogs
        /// and AuditLogs add items; for any other value cmbxType stays empty, and setting its
        /// SelectedIndex to 0 below throws ArgumentOutOfRangeException. A second call appends all
        /// combo items again, because neither setup method clears Items.
        /// </summary>
        public void SetResources( ref System.Resources.ResourceManager tResourceManager,
                                 ref DravaVel.IUIInterface tUIInterface,
                                 ModuleLoader.FilterType tFilterType)
        {
            m_tUIInterface = tUIInterface;
            // Cached so that ResetDateFormat can reach the database interface later without the UI
            // interface.
            m_tModuleLoader = tUIInterface.GetModuleLoader();
            m_resourceManager = tResourceManager;
            m_strDirectionIncoming = m_resourceManager.GetString("txtGenericDirectionIncoming");
            m_strDirectionOutgoing = m_resourceManager.GetString("txtGenericDirectionOutgoing");
            m_strDirectionAny = m_resourceManager.GetString("txtGenericSelectAny");
            this.lblType.Text = m_resourceManager.GetString("txtGenericType");

         
            if (tFilterType == ModuleLoader.FilterType.CallLogs)
            {
                m_strDirectionIncoming = m_resourceManager.GetString("txtGenericDirectionIncoming");
                m_strDirectionOutgoing = m_resourceManager.GetString("txtGenericDirectionOutgoing");
                m_strDirectionAny = m_resourceManager.GetString("txtGenericSelectAny");
                m_strCallTypeAny = m_resourceManager.GetString("txtGenericSelectAny");
                m_strCallTypeOneToOne = m_resourceManager.GetString("txtGenericCallTypeOneToOneCall");
                m_strCallTypePreArrqanged = m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");
                m_strCallTypeAdhoc = m_resourceManager.GetString("txtGenericCallTypeAdhocCall");
                _callTypeBroadcast = m_resourceManager.GetString("txtLogsFilterTypeBroadcast");
                this.lblDirection.Text = m_resourceManager.GetString("txtGenericDirection");
                this.lblName.Text = m_resourceManager.GetString("txtGenericName");
                this.lblMDN.Text = m_resourceManager.GetString("txtGenericPhoneId");
                this.lblType.Text = m_resourceManager.GetString("txtGenericType");
            }
            else if (tFilterType == ModuleLoader.FilterType.AlertLogs)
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
                this.lblDirection.Text = m_resourceManager.GetString("txtGenericDirection");
                this.lblName.Text = m_resourceManager.GetString("txtGenericName");
                this.lblMDN.Text = m_resourceManager.GetString("txtGenericPhoneId");
                this.lblType.Text = m_resourceManager.GetString("txtGenericType");
            }
            else if (tFilterType == ModuleLoader.FilterType.AuditLogs)
            {
                m_strAuditTypeAll = m_resourceManager.GetString("txtGenericSelectAny");
                m_strAuditTypeLocalEvents = m_resourceManager.GetString("txtAuditFilterLocalEvents");
                m_strAuditTypeServerEvents = m_resourceManager.GetString("txtAuditFilterServerEvents");
                m_strAuditTypeNetworkEvents = m_resourceManager.GetString("txtAuditFilterNetworkEvents");

                this.lblDirection.Text = m_resourceManager.GetString("txtGenericDirection");
                this.lblMDN.Text = m_resourceManager.GetString("txtGenericPhoneId");
                this.lblName.Text = m_resourceManager.GetString("txtAuditDescriptionFilter");
                this.lblType.Text = m_resourceManager.GetString("txtGenericType");
                // Audit logs get no phone id or direction filter: the name label becomes a
                // description filter, and txtMDN and cmbxDirection are disabled, although
                // cmbxDirection is still filled and set to its first entry below.
                txtMDN.Enabled = false;
                cmbxDirection.Enabled = false;
            }

            this.lblToDate.Text = m_resourceManager.GetString("txtFilterControllblToDate");
            this.lblFromDate.Text = m_resourceManager.GetString("txtFilterControllblFromDate");
            // GetObject returns null for a missing resource name, which leaves the button without
            // an image; the cast throws InvalidCastException if the resource is not an Image.
            btnFind.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("LogsFilter");       
            btnFind.BackgroundImageLayout = ImageLayout.Stretch;            
            tooltipFilterControl.SetToolTip(btnFind, m_resourceManager.GetString("txtFilterControlbtnFind"));
            btnFind.AccessibleName = m_resourceManager.GetString("txtFilterControlbtnFind");
            
           
     
            btnRefresh.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("ResetLogs");
            btnRefresh.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip(btnRefresh, m_resourceManager.GetString("txtAlertLogsUpdateRecords"));
            btnRefresh.AccessibleName = m_resourceManager.GetString("txtAlertLogsUpdateRecords");
            
            //set image

           
            btnTodate.BackgroundImage = btnFromDate.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("CalendarIcon");
            // In the designer layout the calendar buttons sit on top of the hidden date pickers in
            // panel1 and panel2, so this icon is what the user sees and clicks to pick a date.
            btnTodate.BackgroundImageLayout = btnFromDate.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip(btnFromDate, m_resourceManager.GetString("txtSelectDate"));
            btnTodate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");
            btnTodate.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("CalendarIcon");
            btnTodate.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip(btnTodate, m_resourceManager.GetString("txtSelectDate"));
            btnFromDate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");

            m_imgExport = (System.Drawing.Image)m_resourceManager.GetObject("ExportToExcel");
            pbExport.BackgroundImage = m_imgExport;
            pbExport.BackgroundImageLayout = ImageLayout.Stretch;
            pbExport.AccessibleName = m_resourceManager.GetString("frmLogsExport");

            // The combo boxes must be filled before the SelectedIndex assignments below, because
            // selecting index 0 in an empty ComboBox throws. Index 0 is the Any or All entry in
            // every list, so the filter starts unrestricted.
            SetDirectinComboBox(); 
            SetCallTypeComboBox(tFilterType);
            this.cmbxType.SelectedIndex = 0;
            this.cmbxDirection.SelectedIndex = 0;
            // DropDownList, also set in the designer, lets the user pick only listed entries and
            // not type free text.
            this.cmbxType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbxDirection.DropDownStyle = ComboBoxStyle.DropDownList;
            //Make sure m_strDateFormat is set before setting the filter control date pickers' CustomFormat. 
            m_strDateFormat = m_tModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString();
            // Replaces the designer's single-space CustomFormat, which shows the pickers blank,
            // with the database pattern; CustomFormat only takes effect while Format is Custom.
            dtpFromDate.CustomFormat = m_strDateFormat;
            dtpToDate.CustomFormat = m_strDateFormat;
            dtpFromDate.Format = DateTimePickerFormat.Custom;
            dtpToDate.Format = DateTimePickerFormat.Custom;

        }

       
        /// <summary>
        /// Re-reads DATEFORMAT into m_strDateFormat and both pickers, then clears both date texts,
        /// which were formatted with the old pattern. It depends on m_tModuleLoader from
        /// SetResources. With both texts empty, the next CloseUp on either picker accepts its date
        /// without comparing it to the other.
        /// </summary>
        public void ResetDateFormat()
        {
            //Reset Date Format
            m_strDateFormat = m_tModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString();
            dtpFromDate.CustomFormat = m_strDateFormat;
            dtpToDate.CustomFormat = m_strDateFormat;
            dtpFromDate.Format = DateTimePickerFormat.Custom;
            dtpToDate.Format = DateTimePickerFormat.Custom;

            //Reset date text
            txtToDate.Text = string.Empty;
            txtFromDate.Text = string.Empty;
        }

        /// <summary>
        /// Fills cmbxType's image list and items for the filter type. The order of Items.Add fixes
        /// the SelectedIndex of each entry, and each ImageIndex picks an image by its position in
        /// the list built just before. Reordering either one changes what callers read from
        /// SelectedIndex or which icon an entry shows.
        /// </summary>
        private void SetCallTypeComboBox(ModuleLoader.FilterType tFilterType)
        {
            if (tFilterType == ModuleLoader.FilterType.CallLogs)
            {
                _imgListCallLogs = new ImageList();
                // ImageList resizes every image added to it to this 112x112 size.
                _imgListCallLogs.ImageSize = new Size(112, 112);
                _imgListCallLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("LogFilterTypeAny"));
                _imgListCallLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("onetoonecall"));
                _imgListCallLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("GroupCall"));
                _imgListCallLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("AdhocCall"));
                _imgListCallLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgBroadcastCall"));
                cmbxType.ImageList = _imgListCallLogs;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemAny = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemAny.Text = m_strCallTypeAny;
                tImgComboBoxItemAny.ImageIndex = 0;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemOneToOne = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemOneToOne.Text = m_strCallTypeOneToOne;
                tImgComboBoxItemOneToOne.ImageIndex = 1;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemAdhoc = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemAdhoc.Text = m_strCallTypeAdhoc;
                tImgComboBoxItemAdhoc.ImageIndex = 2;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemPrearranged = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemPrearranged.Text = m_strCallTypePreArrqanged;
                tImgComboBoxItemPrearranged.ImageIndex = 3;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemBroadcast = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemBroadcast.Text = _callTypeBroadcast;
                tImgComboBoxItemBroadcast.ImageIndex = 4;

                // Resulting call log indices: 0 Any, 1 one-to-one, 2 adhoc, 3 prearranged, 4
                // broadcast.
                cmbxType.Items.Add(tImgComboBoxItemAny);
                cmbxType.Items.Add(tImgComboBoxItemOneToOne);
                cmbxType.Items.Add(tImgComboBoxItemAdhoc);
                cmbxType.Items.Add(tImgComboBoxItemPrearranged);
                cmbxType.Items.Add(tImgComboBoxItemBroadcast);
            }
            else if (tFilterType == ModuleLoader.FilterType.AlertLogs)
            {
                _imgListAlertLogs = new ImageList();
                _imgListAlertLogs.ImageSize = new Size(112, 112);
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("LogFilterTypeAny"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("IPA"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("CallAlert"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("GroupMissedCallIcon"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("AdhocGroupMissedCallIcon"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgBroadcastGroupMissedCallIcon"));
                cmbxType.ImageList = _imgListAlertLogs;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemAny = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemAny.Text = m_strAlertTypeAny;
                tImgComboBoxItemAny.ImageIndex = 0;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemIPA = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemIPA.Text = m_strAlertTypeIPA;
                tImgComboBoxItemIPA.ImageIndex = 1;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemOneToOne = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemOneToOne.Text = m_strAlertTypeOneToOne;
                tImgComboBoxItemOneToOne.ImageIndex = 2;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemAdhoc = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemAdhoc.Text = m_strAlertTypeAdhoc;
                tImgComboBoxItemAdhoc.ImageIndex = 3;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemPrearranged = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemPrearranged.Text = m_strAlertTypePreArrqanged;
                tImgComboBoxItemPrearranged.ImageIndex = 4;

                ImageComboBox.ImageComboBoxItem tImgComboBoxItemBCMC = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxItemBCMC.Text = m_strAlertTypeBroadcastGroupMissedCall;
                tImgComboBoxItemBCMC.ImageIndex = 5;

                // Resulting alert log indices: 0 Any, 1 IPA, 2 one-to-one, 3 adhoc, 4 prearranged
                // group, 5 broadcast group missed call.
                cmbxType.Items.Add(tImgComboBoxItemAny);
                cmbxType.Items.Add(tImgComboBoxItemIPA);
                cmbxType.Items.Add(tImgComboBoxItemOneToOne);
                cmbxType.Items.Add(tImgComboBoxItemAdhoc);
                cmbxType.Items.Add(tImgComboBoxItemPrearranged);
                cmbxType.Items.Add(tImgComboBoxItemBCMC);
            }
            else if (tFilterType == ModuleLoader.FilterType.AuditLogs)
            {
                // Audit logs keep their four-image list in the _imgListAlertLogs field.
                _imgListAlertLogs = new ImageList();
                _imgListAlertLogs.ImageSize = new Size(112, 112);
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("LogFilterTypeAny"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgAuditFilterLocalEvents"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgAuditFilterServerEvents"));
                _imgListAlertLogs.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgAuditFilterNetworkEvents"));
                cmbxType.ImageList = _imgListAlertLogs;

                ImageComboBox.ImageComboBoxItem tImgComboBoxAll = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxAll.Text = m_strAuditTypeAll;
                tImgComboBoxAll.ImageIndex = 0;

                ImageComboBox.ImageComboBoxItem tImgComboBoxLocalEvents = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxLocalEvents.Text = m_strAuditTypeLocalEvents;
                tImgComboBoxLocalEvents.ImageIndex = 1;

                ImageComboBox.ImageComboBoxItem tImgComboBoxServerEvents = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxServerEvents.Text = m_strAuditTypeServerEvents;
                tImgComboBoxServerEvents.ImageIndex = 2;

                ImageComboBox.ImageComboBoxItem tImgComboBoxNetworkEvents = new ImageComboBox.ImageComboBoxItem();
                tImgComboBoxNetworkEvents.Text = m_strAuditTypeNetworkEvents;
                tImgComboBoxNetworkEvents.ImageIndex = 3;

                // Resulting audit indices: 0 all, 1 local, 2 server, 3 network events.
                cmbxType.Items.Add(tImgComboBoxAll);
                cmbxType.Items.Add(tImgComboBoxLocalEvents);
                cmbxType.Items.Add(tImgComboBoxServerEvents);
                cmbxType.Items.Add(tImgComboBoxNetworkEvents);
            }
        }

        /// <summary>
        /// Fills cmbxDirection for every filter type with Any (0), Incoming (1) and Outgoing (2).
        /// The texts come straight from the resource manager, not from the m_strDirection fields.
        /// </summary>
        private void SetDirectinComboBox()
        {
            _imgListDirection = new ImageList();
            _imgListDirection.ImageSize = new Size(112, 112);
            _imgListDirection.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("LogFilterTypeAny"));
            _imgListDirection.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("Incoming"));
            _imgListDirection.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("Outgoing"));

            cmbxDirection.ImageList = _imgListDirection;

            ImageComboBox.ImageComboBoxItem tImgComboBoxItemAny = new ImageComboBox.ImageComboBoxItem();
            tImgComboBoxItemAny.Text = m_resourceManager.GetString("txtGenericSelectAny");
            tImgComboBoxItemAny.ImageIndex = 0;

            ImageComboBox.ImageComboBoxItem tImgComboBoxItemIncoming = new ImageComboBox.ImageComboBoxItem();
            tImgComboBoxItemIncoming.Text = m_resourceManager.GetString("txtGenericDirectionIncoming");
            tImgComboBoxItemIncoming.ImageIndex = 1;

            ImageComboBox.ImageComboBoxItem tImgComboBoxItemOutgoing = new ImageComboBox.ImageComboBoxItem();
            tImgComboBoxItemOutgoing.Text = m_resourceManager.GetString("txtGenericDirectionOutgoing");
            tImgComboBoxItemOutgoing.ImageIndex = 2;


            cmbxDirection.Items.Add(tImgComboBoxItemAny);
            cmbxDirection.Items.Add(tImgComboBoxItemIncoming);
            cmbxDirection.Items.Add(tImgComboBoxItemOutgoing);
        }

        #region Event handling

        /// <summary>
        /// Lets through letters, digits, control keys such as Backspace, space, underscore and
        /// hyphen, and swallows any other character by marking it handled. For example 'a' passes
        /// and '#' is dropped. The designer attaches it to txtFromDate's KeyPress.
        /// </summary>
        private void txtName_KeyPress(object sender, KeyPressEventArgs e)
        {
           
            if (!Char.IsLetterOrDigit(e.KeyChar) && !Char.IsControl(e.KeyChar) && e.KeyChar != ' ' && e.KeyChar != '_' && e.KeyChar != '-')
                e.Handled = true;
        }

        /// <summary>
        /// Same character rule as txtName_KeyPress; the designer attaches it to txtToDate's
        /// KeyPress.
        /// </summary>
        private void txtMDN_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsLetterOrDigit(e.KeyChar) && !Char.IsControl(e.KeyChar) && e.KeyChar != ' ' && e.KeyChar != '_' && e.KeyChar != '-' )
                e.Handled = true;
        }

        /// <summary>
        /// Runs when the from-date calendar closes. With no to date shown, the pick is taken as is.
        /// Otherwise it is kept only if it is not later than the to date, compared by .Date so
        /// times are ignored. Example: to date 10 March and user picks 12 March, so dtpFromDate
        /// takes the to picker's value and the from text copies the to text.
        /// </summary>
        private void dtpFromDate_CloseUp(object sender, EventArgs e)
        {
            // The emptiness of txtToDate, not the picker, decides whether a to date exists,
            // because the picker always holds a value, set to now whenever it gains focus.
            if(String.IsNullOrEmpty(txtToDate.Text))
                this.txtFromDate.Text = dtpFromDate.Value.ToString(m_strDateFormat); 
            else
            {
                if (dtpFromDate.Value.Date <= dtpToDate.Value.Date)
                    this.txtFromDate.Text = dtpFromDate.Value.ToString(m_strDateFormat);
                else
                {
                    dtpFromDate.Value = dtpToDate.Value;
                    this.txtFromDate.Text = this.txtToDate.Text;
                }
            }
            cmbxType.Focus();
            
        }

        /// <summary>
        /// Mirror of dtpFromDate_CloseUp: a to date earlier than the shown from date is raised to
        /// it. Example: from 12 March and user picks 10 March, so dtpToDate takes the from value
        /// and txtToDate copies txtFromDate.
        /// </summary>
        private void dtpToDate_CloseUp(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtFromDate.Text))
                this.txtToDate.Text = dtpToDate.Value.ToString(m_strDateFormat);
            else
            {
                if (dtpFromDate.Value.Date <= dtpToDate.Value.Date)
                    this.txtToDate.Text = dtpToDate.Value.ToString(m_strDateFormat);
                else
                {
                    dtpToDate.Value = dtpFromDate.Value;
                    this.txtToDate.Text = this.txtFromDate.Text;
                }
            }
            btnFind.Focus();
        }

      
        /// <summary>
        /// Whenever the picker gains focus its value is reset to the current date and time, so the
        /// calendar opens on today rather than on the last pick.
        /// </summary>
        private void dtpToDate_Enter(object sender, EventArgs e)
        {
            dtpToDate.Value = DateTime.Now;
            ResetDateLevels();
        }

        /// <summary>
        /// Same reset to now for the from-date picker.
        /// </summary>
        private void dtpFromDate_Enter(object sender, EventArgs e)
        {
            dtpFromDate.Value = DateTime.Now;
            ResetDateLevels();
        }

        /// <summary>
        /// Pressing Enter in the picker opens its calendar. SendKeys sends Alt+Down ("%{DOWN}") to
        /// whichever control has focus, which is why Select comes first.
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
        /// Same Enter-to-open behaviour for the to-date picker.
        /// </summary>
        private void dtpToDate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                dtpToDate.Select();
                SendKeys.Send("%{DOWN}");   
            }
        }

        
        #endregion

        public void ResetDateLevels()
        {
        }

        /// <summary>
        /// The button covers the hidden picker, so a click focuses the picker and sends Alt+Down to
        /// drop its calendar. Focusing it also raises dtpFromDate_Enter, which resets its value to
        /// now first.
        /// </summary>
        private void btnFromDate_Click(object sender, EventArgs e)
        {
            dtpFromDate.Select();
            SendKeys.Send("%{DOWN}");
        }

        /// <summary>
        /// Same as btnFromDate_Click, for the to-date picker.
        /// </summary>
        private void btnTodate_Click(object sender, EventArgs e)
        {
            dtpToDate.Select();
            SendKeys.Send("%{DOWN}");
        }
    }


}
