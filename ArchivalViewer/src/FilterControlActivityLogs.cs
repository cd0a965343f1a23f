/*
 * Filter bar for activity logs, with a name box, an event-type combo with images, from/to date
 * pickers whose chosen dates appear in read-only text boxes, and find, reset and export buttons.
 * The constructor wires the click, close-up, enter and key handlers, but the control is only
 * usable after SetResources has loaded its texts and images, filled the type combo and set the
 * date format. Dates flow from the picker into its text box on close-up, written with
 * m_strDateFormat and kept so that from is never later than to. ResetDataFormats rewrites the text
 * boxes when Utility.DateFormat changes.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;


namespace ArchivalViewer
{
    public partial class FilterControlActivityLogs : UserControl
    {
        /// <summary>
        /// Assigned in SetResources; SetActivityTypeComboBox reads it, so it must be assigned
        /// before the combo is built.
        /// </summary>
        private ResourceManager m_resourceManager ;
        /// <summary>
        /// Item texts for the type combo; they are paired with image indices 0 to 3 in
        /// SetActivityTypeComboBox.
        /// </summary>
        private string m_strAuditTypeAll;
        private string m_strAuditTypeLocalEvents;
        private string m_strAuditTypeServerEvents;
        private string m_strAuditTypeNetworkEvents;


        //For Button ToolTip
        ToolTip tooltipFilterControl = new ToolTip();

        /// <summary>
        /// Public field holding the export image loaded from resources, so it stays reachable after
        /// being put on pbExport.
        /// </summary>
        public System.Drawing.Image m_imgExport;
        /// <summary>
        /// The format the date text boxes were last written with; ResetDataFormats needs it to read
        /// them back.
        /// </summary>
        string m_strDateFormat;

        /// <summary>
        /// The picker KeyUp handlers are wired in InitializeComponent; the rest of the handlers are
        /// attached here.
        /// </summary>
        public FilterControlActivityLogs()
        {
            InitializeComponent();

          
            btnFromDate.Click += new EventHandler(btnFromDate_Click);
            dtpFromDate.CloseUp += new EventHandler(dtpFromDate_CloseUp);
            dtpFromDate.Enter += new EventHandler(dtpFromDate_Enter);


            btnTodate.Click += new EventHandler(btnTodate_Click);
            dtpToDate.CloseUp += new EventHandler(dtpToDate_CloseUp);
            dtpToDate.Enter += new EventHandler(dtpToDate_Enter);
            txtName.KeyPress += txtName_KeyPress;
        }

        /// <summary>
        /// The ref parameter is only read and stored. Until this runs the combo is empty and
        /// m_strDateFormat is null.
        /// </summary>
        public void SetResources(ref ResourceManager tResourceManager, FilterType tFilterType)
        {
            m_resourceManager = tResourceManager;

            m_strAuditTypeAll = m_resourceManager.GetString("txtGenericSelectAny");
            m_strAuditTypeLocalEvents = m_resourceManager.GetString("txtAuditFilterLocalEvents");
            m_strAuditTypeServerEvents = m_resourceManager.GetString("txtAuditFilterServerEvents");
            m_strAuditTypeNetworkEvents = m_resourceManager.GetString("txtAuditFilterNetworkEvents");

            lblName.Text = m_resourceManager.GetString("txtAuditDescriptionFilter");
            lblType.Text = m_resourceManager.GetString("txtGenericType");
            lblToDate.Text = m_resourceManager.GetString("txtFilterControllblToDate");
            lblFromDate.Text = m_resourceManager.GetString("txtFilterControllblFromDate");


            btnFind.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("LogsFilter");
            btnFind.BackgroundImageLayout = ImageLayout.Stretch;
            btnFind.AccessibleDescription = m_resourceManager.GetString("txtFilterControlbtnFind");

            btnTodate.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("CalendarIcon");
            btnTodate.BackgroundImageLayout = ImageLayout.Stretch;
            btnTodate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");

            btnFromDate.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("CalendarIcon");
            btnFromDate.BackgroundImageLayout = ImageLayout.Stretch;
            btnFromDate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");

            btnReset.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("ResetLogs");
            btnReset.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip(btnReset,m_resourceManager.GetString("txtDataTool_Reset_Ttp"));
            btnReset.AccessibleDescription= m_resourceManager.GetString("txtDataTool_Reset_Ttp");
            
            m_imgExport = (System.Drawing.Image)m_resourceManager.GetObject("ExportToExcel");
            pbExport.BackgroundImage = m_imgExport;
            pbExport.BackgroundImageLayout = ImageLayout.Stretch;
            pbExport.AccessibleDescription= m_resourceManager.GetString("frmLogsExport");
          
            tooltipFilterControl.SetToolTip(btnFind, m_resourceManager.GetString("txtFilterControlbtnFind"));
            btnFind.AccessibleDescription = m_resourceManager.GetString("txtFilterControlbtnFind");

            btnTodate.BackgroundImage = btnFromDate.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("CalendarIcon");
            btnTodate.BackgroundImageLayout = btnFromDate.BackgroundImageLayout = ImageLayout.Stretch;
            // The calendar buttons get their tooltips in this block and the next; the images and
            // descriptions match those set earlier.
            tooltipFilterControl.SetToolTip(btnFromDate, m_resourceManager.GetString("txtSelectDate"));
            btnTodate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");

            btnTodate.BackgroundImage = (System.Drawing.Image)m_resourceManager.GetObject("CalendarIcon");
            btnTodate.BackgroundImageLayout = ImageLayout.Stretch;
            tooltipFilterControl.SetToolTip(btnTodate, m_resourceManager.GetString("txtSelectDate"));
            btnFromDate.AccessibleDescription = m_resourceManager.GetString("txtSelectDate");
 

            // The combo must be filled first, since SelectedIndex = 0 needs at least one item;
            // index 0 is the "any" entry.
            SetActivityTypeComboBox(tFilterType);
            cmbxType.SelectedIndex = 0;
            cmbxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            
            // Stored so that text written now can later be parsed by ResetDataFormats with the
            // same format.
            m_strDateFormat = Utility.DateFormat;

               dtpFromDate.CustomFormat = m_strDateFormat;
             dtpToDate.CustomFormat = m_strDateFormat;
            dtpFromDate.Format = DateTimePickerFormat.Custom;
            dtpToDate.Format = DateTimePickerFormat.Custom;
        }

        
        /// <summary>
        /// Call after Utility.DateFormat changes. Each non-empty box is parsed with the old
        /// m_strDateFormat and rewritten with the new format, and only then is the field updated.
        /// Updating it first would make ParseExact use the new pattern and throw FormatException.
        /// Example: "07/12/13" under "MM/dd/yy" becomes "12/07/2013" under "dd/MM/yyyy".
        /// </summary>
        public void ResetDataFormats()
        {
            if (!string.IsNullOrEmpty(txtFromDate.Text.Trim()))
            {
                DateTime dtFromDate = DateTime.ParseExact(txtFromDate.Text.Trim(), m_strDateFormat, CultureInfo.CurrentCulture);
                txtFromDate.Text = dtFromDate.ToString(Utility.DateFormat);
            }


            if (!string.IsNullOrEmpty(txtToDate.Text.Trim()))
            {
                DateTime dtFromDate = DateTime.ParseExact(txtToDate.Text.Trim(), m_strDateFormat, CultureInfo.CurrentCulture);
                txtToDate.Text = dtFromDate.ToString(Utility.DateFormat);
            }

            m_strDateFormat = Utility.DateFormat;
            dtpFromDate.CustomFormat = m_strDateFormat;
             dtpToDate.CustomFormat = m_strDateFormat;
            dtpFromDate.Format = DateTimePickerFormat.Custom;
            dtpToDate.Format = DateTimePickerFormat.Custom;
        }

        /// <summary>
        /// Clearing first keeps repeated calls from duplicating items. Each item's ImageIndex
        /// points at the image added in the same position, so images and items must stay in the
        /// same order.
        /// </summary>
        private void SetActivityTypeComboBox(FilterType tFilterType)
        {
            cmbxType.Items.Clear();
            // Each of the four resource images is scaled to a 112 by 112 square in the list.
            const int imageSize = 112;

            ImageList imageList = new ImageList();
            imageList.ImageSize = new System.Drawing.Size(imageSize, imageSize);
            imageList.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("LogFilterTypeAny"));
            imageList.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgAuditFilterLocalEvents"));
            imageList.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgAuditFilterServerEvents"));
            imageList.Images.Add((System.Drawing.Image)m_resourceManager.GetObject("imgAuditFilterNetworkEvents"));
            
            cmbxType.ImageList = imageList;
            ImageComboBox.ImageComboBoxItem imageitem = new ImageComboBox.ImageComboBoxItem();
            imageitem.Text = m_strAuditTypeAll;
            imageitem.ImageIndex = 0;
            ImageComboBox.ImageComboBoxItem imageitem1 = new ImageComboBox.ImageComboBoxItem();
            imageitem1.Text = m_strAuditTypeLocalEvents;
            imageitem1.ImageIndex = 1;
            ImageComboBox.ImageComboBoxItem imageitem2 = new ImageComboBox.ImageComboBoxItem();
            imageitem2.Text = m_strAuditTypeServerEvents;
            imageitem2.ImageIndex = 2;
            ImageComboBox.ImageComboBoxItem imageitem3 = new ImageComboBox.ImageComboBoxItem();
            imageitem3.Text = m_strAuditTypeNetworkEvents;
            imageitem3.ImageIndex = 3;

            cmbxType.Items.Add(imageitem);
            cmbxType.Items.Add(imageitem1);
            cmbxType.Items.Add(imageitem2);
            cmbxType.Items.Add(imageitem3);
        }



        /// <summary>
        /// Lets through letters, digits, space, underscore, hyphen and control characters such as
        /// Backspace; every other key is dropped by setting Handled. Pasting is blocked separately
        /// because ShortcutsEnabled is false.
        /// </summary>
        private void txtName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(char.IsLetterOrDigit(e.KeyChar)) && !(char.IsControl(e.KeyChar)) && e.KeyChar != ' ' && e.KeyChar != '_' && e.KeyChar != '-')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// With no to-date set, any picked date is accepted. Otherwise only the date parts are
        /// compared, and a later from-date is clamped to the to-date. Example: to is 07/10 and
        /// 07/15 is picked, so from becomes 07/10. Focus then moves on to the type combo.
        /// </summary>
        private void dtpFromDate_CloseUp(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtToDate.Text))
            {
                txtFromDate.Text = dtpFromDate.Value.ToString(m_strDateFormat);
            }
            else
            {
                if (dtpFromDate.Value.Date <= dtpToDate.Value.Date)
                {
                    txtFromDate.Text = dtpFromDate.Value.ToString(m_strDateFormat);
                }
                else
                {
                    dtpFromDate.Value = dtpToDate.Value;
                    txtFromDate.Text = txtToDate.Text;
                }
            }
            cmbxType.Focus();
        }

        /// <summary>
        /// Mirrors the from-date handler: a to-date earlier than from is raised to the from-date,
        /// and focus then goes to the find button.
        /// </summary>
        private void dtpToDate_CloseUp(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtFromDate.Text))
            {
                txtToDate.Text = dtpToDate.Value.ToString(m_strDateFormat);
            }
            else
            {
                if (dtpFromDate.Value.Date <= dtpToDate.Value.Date)
                {
                    txtToDate.Text = dtpToDate.Value.ToString(m_strDateFormat);
                }
                else
                {
                    dtpToDate.Value = dtpFromDate.Value;
                    txtToDate.Text = txtFromDate.Text;
                }
            }
            btnFind.Focus();
        }

        /// <summary>
        /// Runs every time the picker gains focus, including through its calendar button, so the
        /// dropdown always opens on today rather than on the last pick.
        /// </summary>
        private void dtpToDate_Enter(object sender, EventArgs e)
        {
            dtpToDate.Value = System.DateTime.Now;
        }

        private void dtpFromDate_Enter(object sender, EventArgs e)
        {
            dtpFromDate.Value = System.DateTime.Now;
        }

        /// <summary>
        /// Select gives the picker focus, which fires the Enter handler that sets it to today. The
        /// picker then receives Alt+Down, which opens its calendar dropdown.
        /// </summary>
        private void btnFromDate_Click(object sender, EventArgs e)
        {
            dtpFromDate.Select();
            System.Windows.Forms.SendKeys.Send("%{DOWN}");
        }

        private void btnTodate_Click(object sender, EventArgs e)
        {
            dtpToDate.Select();
            System.Windows.Forms.SendKeys.Send("%{DOWN}");
        }

        /// <summary>
        /// Return on the focused picker opens its calendar just as the button does.
        /// </summary>
        private void dtpToDate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                dtpToDate.Select();
                System.Windows.Forms.SendKeys.Send("%{DOWN}");
            }
        }

        /// <summary>
        /// Same as the to-date handler, for the from-date picker.
        /// </summary>
        private void dtpFromDate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                dtpFromDate.Select();
                System.Windows.Forms.SendKeys.Send("%{DOWN}");
            }
        }
    }
}
