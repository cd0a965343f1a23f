/*
 * Runs the Settings dock panel's event logic for several sections: the EULA and feature-info
 * windows, the tone preference panel and its preview buttons, two virtual-mode color grids backed
 * by the database interface, and the on-demand interval and duration fields. Each color grid gets
 * its row count from the database once at setup. After that it pulls every visible cell through
 * CellValueNeeded, passing the current sort column and direction, so sorting and resets only need
 * a Refresh. A color edit is committed as soon as its cell turns dirty, which raises
 * CellValueChanged; that handler writes the color through UpdateMapColorSettingsInLocal and
 * reports any error on the shared error provider. The on-demand code converts stored seconds to
 * "HH:mm:ss" text and back, keeps values inside the limits carried by a CUIEvent, and saves the
 * results as parameters.
 */
using System;
using ColorPicker;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using DispatcherShared;
using Dispatcher.Exception;
using WeifenLuo.WinFormsUI.Docking;

using ModuleLoader;

namespace DispatcherUI
{
    public partial class Settings : DockContent
    {
        private void btnRefreshDeviceInfo_MouseHover(object sender, System.EventArgs e)
        {
            // The localized hint is shown next to the refresh button each time the pointer rests
            // on it, and the text is looked up in the form's resource manager on every call.
            toolTipRefresh.Show(m_resourceManager.GetString("txtUiSettingDeviceRefreshToolTip"), btnRefreshDeviceInfo);
        }
        /* Function:nudAlertExpiry_KeyPress()
                 * Desc:Allows number character(0-9) only.
                 *  
                 * Input: sender,e
                 * Output:None
                 * 
                 * Return-val: None
                 */
        private void nudAlertExpiry_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any character outside '0'..'9' is marked handled so the control never receives it.
            // Control characters such as Backspace (code 8) sort below '0' and are marked handled
            // too.
            if ((e.KeyChar < '0') || (e.KeyChar > '9'))
            {
                e.Handled = true;
            }
        }
         /* Function:nudGpsExpiry_KeyPress()
                 * Desc:Allows number character(0-9) only.
                 *  
                 * Input: sender,e
                 * Output:None
                 * 
                 * Return-val: None
                 */
        private void nudGpsExpiry_KeyPress(object sender, KeyPressEventArgs e)
        {
            // This is the same digit-only filter used for the alert expiry box, applied to the GPS
            // expiry box.
            if ((e.KeyChar < '0') || (e.KeyChar > '9'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps at most one live EULA window. If the file named by SharedProperties.EulaFileName
        /// does not exist, nothing happens. An existing window that is still alive is shown again
        /// only if it is hidden, and a window that is already visible is left as it is.
        /// </summary>
        public void LoadEula()
        {
            if (File.Exists(SharedProperties.EulaFileName))
            {
                // A closed form is disposed and cannot be shown again, so a disposed or
                // never-created window falls through to the branch that builds a new one.
                if (_eula != null && !_eula.IsDisposed)
                {
                    if (!_eula.Visible)
                        _eula.Show();
                    return;
                }
                else
                {
                    // The new window gets the file name and the form's resource manager, so its
                    // text is localized the same way as this panel.
                    _eula = new EULA(SharedProperties.EulaFileName, m_resourceManager);
                    _eula.Show();
                    return;
                }
            }               
        }
         /* Function:lnkLblEula_LinkClicked()
                 * Desc: show the eula if the link is clicked.
                 *  
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */
        private void lnkLblEula_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LoadEula();
        }

        private void lnkLblFeatureInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opening the window is delegated so the capability check and window reuse live in one
            // place.
            LoadFeatureInfo();            
        }

        /// <summary>
        /// Reads the client capabilities from _uiInterface on every call and caches them in
        /// _clientCapabilities. A value of zero opens nothing. Like LoadEula, it reuses a live
        /// window and only shows it if it is hidden.
        /// </summary>
        private void LoadFeatureInfo()
        {
            _clientCapabilities = _uiInterface.ClientCapabilites;
            if (_clientCapabilities != 0)
            {  
                // A window that is reused keeps the capability value it was built with. Only a
                // newly created window receives the value just read.
                if (_featureInfo != null && !_featureInfo.IsDisposed)
                {
                    if (!_featureInfo.Visible)
                        _featureInfo.Show();
                    return;
                }
                else
                {
                    _featureInfo = new FeatureInfo(_clientCapabilities, m_resourceManager);
                    _featureInfo.Show();  
                    return;
                }
            }
        }
      
        //ODL Enhancements
        #region Function:btnTonePreferenceToggler_Click
        /*
             * Function:btnTonePreferenceToggler_Click
             * Desc:Toggles the tones panel
             *
             * Input:object sender,EventArgs e
             * Output:None
             *
             * Return-Val:Void
             */
        private void btnTonePreferenceToggler_Click(object sender, EventArgs e)
        {
            // First the tone panel and its toggle button are passed to PanelVisibility. Then
            // ExpandOnlyOnePanel gets the same panel and the form's _panelList, so the other
            // panels in that list are handled in the same step.
            PanelVisibility(pnlTonePreference, btnTonePreferenceToggler);
            ExpandOnlyOnePanel(pnlTonePreference, _panelList);
        }
        #endregion

        #region Function : SetTonesPanelAccessiblityText
        /*
             * Function:SetTonesPanelAccessiblityText
             * Desc:Sets the accessibility text for tones panel according to its state.
             *
             * Input:None
             * Output:None
             *
             * Return-Val:Void
             */
        private void SetTonesPanelAccessiblityText()
        {
            // The accessible name follows the panel's current Visible state, so this must run
            // after the visibility changes or screen readers will announce the old state.
            if (pnlTonePreference.Visible)
                btnTonePreferenceToggler.AccessibleName = m_resourceManager.GetString("txtToneSettingsExpandedDesc");
            else
                btnTonePreferenceToggler.AccessibleName = m_resourceManager.GetString("txtToneSettingsCollapsedDesc");
        }
        #endregion

        /// <summary>
        /// Clicking the header label runs the same two calls as the toggle button, so both targets
        /// behave the same way.
        /// </summary>
        private void lblTonesPreference_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlTonePreference, btnTonePreferenceToggler);
            ExpandOnlyOnePanel(pnlTonePreference, _panelList);
        }

        #region Grid

        /// <summary>
        /// This name is passed to the map-color retriever on every cell request, and
        /// MapGridSortOrder also uses it as an index into dgMapColor.Columns. It must therefore
        /// match a column Name in that grid, and "GroupName" is the value set here.
        /// </summary>
        public string GroupSortColumn
        {
            get;
            set;
        }

        /// <summary>
        /// This value is flipped on each click of the GroupName header and is sent with every cell
        /// request, so it controls which group each row index shows.
        /// </summary>
        public bool IsGroupSortAscending
        {
            get;
            set;
        }

        /// <summary>
        /// This is the sort column sent to DefaultColorSettingsDataReteriver. In the code shown it
        /// is set only during grid setup.
        /// </summary>
        public string DefaultColorSortColumn
        {
            get;
            set;
        }

        /// <summary>
        /// This direction is sent with each default-grid cell request. It is set to ascending at
        /// setup and is not flipped anywhere here.
        /// </summary>
        public bool IsDefaultColorSortAscending
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the map grid in a fixed column order: GroupId at index 0, GroupName at index 1
        /// and Color at index 2. The click, value-changed and header handlers rely on these
        /// indexes. The method is meant to run once, because a second call would add the columns
        /// again and attach a second MouseClick handler.
        /// </summary>
        private void PrepareMapColorGrid()
        {
            try
            {
                dgMapColor.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                //sorting defaults
                this.GroupSortColumn = "GroupName";
                this.IsGroupSortAscending = true;
                dgMapColor.Columns.Add("GroupId", "GroupID");
                dgMapColor.Columns.Add("GroupName", m_resourceManager.GetString("txtGenericName"));
                //Adding color Picker column
                ColorPickerColumn c = new ColorPickerColumn();
                c.HeaderText = m_resourceManager.GetString("txtGenericColor");
                c.Name = "Color";
                c.Width = 70;
                c.Resizable = DataGridViewTriState.False;
                // The color column cannot be sorted. Only the GroupName header (column 1) triggers
                // a re-sort in dgMapColor_ColumnHeaderMouseClick.
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                dgMapColor.Columns.Add(c);

                //Data grid settings
                dgMapColor.Columns["GroupName"].MinimumWidth = 180;
                dgMapColor.Columns["GroupName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dgMapColor.Columns["GroupName"].ReadOnly = true;
                //hide ID column.
                dgMapColor.Columns["GroupId"].Visible = false;
                dgMapColor.AllowUserToResizeRows = false;
                // The ascending glyph is preset to match the IsGroupSortAscending = true default
                // set above, before any header click has happened.
                dgMapColor.Columns["GroupName"].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                dgMapColor.RowTemplate.Height = 25;
               

                //get the total rows from DB
                _isMapColorValueNeededEnabled = false;
                // The value-needed flag is off while RowCount is assigned, so any cell requests
                // raised as rows are created are ignored. The same count is kept in
                // _totalColorSettings as the upper bound for later requests; for example, a count
                // of 12 allows row indexes 0 to 11.
                _totalColorSettings = dgMapColor.RowCount = m_intfModuleLoader.GetDBInterface().MapsDataRetreiverCount();
                _isMapColorValueNeededEnabled = true;
                dgMapColor.Refresh();

                // The click handler is attached here, after the columns exist, because it reads
                // Cells[0] and checks column index 2.
                dgMapColor.MouseClick += new MouseEventHandler(dgMapColor_MouseClick);
            }
            catch (Exception ex)
            {
                // Any setup failure is shown through ExceptionManager's detailed form and not
                // rethrown, so the panel still opens even if the grid is incomplete.
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Detailed);
            }
        }

        /// <summary>
        /// Builds the default-color grid with the same three-column layout as the map grid. It
        /// differs in a few ways: the Color column uses programmatic sorting, no initial sort glyph
        /// is set, and only one row can be selected at a time.
        /// </summary>
        private void PrepareDefauldColorGrid()
        {
            try
            {
                dgvDefaultColors.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                //sorting defaults
                this.DefaultColorSortColumn = "GroupName";
                this.IsDefaultColorSortAscending = true;
                dgvDefaultColors.Columns.Add("GroupId", "GroupID");
                dgvDefaultColors.Columns.Add("GroupName", m_resourceManager.GetString("txtGenericName"));
                //Adding color Picker column
                ColorPickerColumn c = new ColorPickerColumn();
                c.HeaderText = m_resourceManager.GetString("txtGenericColor");
                c.Name = "Color";
                c.Width = 70;
                c.Resizable = DataGridViewTriState.False;
                // With programmatic sort mode, clicking the color header raises the header-click
                // event, but the grid does not reorder rows on its own.
                c.SortMode = DataGridViewColumnSortMode.Programmatic;
                dgvDefaultColors.Columns.Add(c);

                //Data grid settings
                dgvDefaultColors.Columns["GroupName"].MinimumWidth = 180;
                dgvDefaultColors.Columns["GroupName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dgvDefaultColors.Columns["GroupName"].ReadOnly = true;
                dgvDefaultColors.RowTemplate.Height = 25;
                //hide ID column.
                dgvDefaultColors.Columns["GroupId"].Visible = false;
                dgvDefaultColors.AllowUserToResizeRows = false;

                //get the total rows from DB
                _isDefaultColorValueNeededEnabled = false;
                // The flag is cleared and set again around RowCount for the same reason as in the
                // map grid. _totalDefaultColorSettings becomes the bound checked in
                // dgvDefaultColors_CellValueNeeded.
                _totalDefaultColorSettings = dgvDefaultColors.RowCount = m_intfModuleLoader.GetDBInterface().DefaultColorDataRetreiverCount();
                _isDefaultColorValueNeededEnabled = true;
                // Single selection means the row selected by a right-click is the only entry in
                // SelectedRows, which is what SetToDefaultToolStripMenuItem_Click reads.
                dgvDefaultColors.MultiSelect = false;
                dgvDefaultColors.Refresh();

                dgvDefaultColors.MouseClick += new MouseEventHandler(dgvDefaultColors_MouseClick);
            }
            catch (Exception ex)
            {
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Detailed);
            }
        }

        /// <summary>
        /// A hit test maps the click to a row, and clicks on headers or empty space give -1 and are
        /// ignored. A right-click selects the row and opens the context menu, unless the row's
        /// GroupId is one of the three default IDs in MapColorConstantValue, so those rows cannot
        /// be reset one at a time. Any other button on the color column (index 2) opens the editor.
        /// Every exception is swallowed.
        /// </summary>
        private void dgvDefaultColors_MouseClick(object sender, MouseEventArgs e)
        {

            try
            {
                DataGridView.HitTestInfo info = dgvDefaultColors.HitTest(e.X, e.Y);
                int rowclicked = info.RowIndex;
                if (rowclicked < 0)
                    return;

                //Handle context menu strip before edit handling.
                if (e.Button == MouseButtons.Right)
                {
                    dgvDefaultColors.Rows[rowclicked].Selected = true;
                    // The ID is compared as text from Cells[0]. If that cell's Value is null,
                    // ToString throws, the catch below ends the handler, and no menu is shown.
                    if (!(dgvDefaultColors.Rows[rowclicked].Cells[0].Value.ToString() == MapColorConstantValue.DefaultCommonMemberColorID
                        || dgvDefaultColors.Rows[rowclicked].Cells[0].Value.ToString() == MapColorConstantValue.DefaultContactsColorID
                            || dgvDefaultColors.Rows[rowclicked].Cells[0].Value.ToString() == MapColorConstantValue.DefaultGroupsColorID))
                    {
                        // get the bounding rectange for cell. Use this if you want to reogniza if the context clicked is on the cell
                        Rectangle CellRect = dgvDefaultColors.GetCellDisplayRectangle(1, dgvDefaultColors.Rows[rowclicked].Index, false);
                        //Brings up Context Menu, allowing user to click items.
                        contextMenuMapColor.Show(dgvDefaultColors, e.X, e.Y);
                    }
                }
                else
                {
                    // The cell is chosen by CurrentCell and not by the hit-test column, so the
                    // edit only starts when the click has made a color cell current.
                    if (dgvDefaultColors.CurrentCell.ColumnIndex == 2) //Desired Column
                    {
                        // BeginEdit(true) opens the color picker on the first click, so the user
                        // does not need a second click to start editing.
                        dgvDefaultColors.BeginEdit(true);
                        ColorPickerControl obj = dgvDefaultColors.EditingControl as ColorPickerControl;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Mirrors dgvDefaultColors_MouseClick for dgMapColor, with the same row filtering and the
        /// same editor start. Both grids share contextMenuMapColor, and the menu handlers tell them
        /// apart through SourceControl.
        /// </summary>
        private void dgMapColor_MouseClick(object sender, MouseEventArgs e)
        {

            try
            {
                DataGridView.HitTestInfo info = dgMapColor.HitTest(e.X, e.Y);
                int rowclicked = info.RowIndex;
                if (rowclicked < 0)
                    return;

                //Handle context menu strip before edit handling.
                if (e.Button == MouseButtons.Right)
                {
                    dgMapColor.Rows[rowclicked].Selected = true;
                    if (!(dgMapColor.Rows[rowclicked].Cells[0].Value.ToString() == MapColorConstantValue.DefaultCommonMemberColorID
                            || dgMapColor.Rows[rowclicked].Cells[0].Value.ToString() == MapColorConstantValue.DefaultContactsColorID
                                || dgMapColor.Rows[rowclicked].Cells[0].Value.ToString() == MapColorConstantValue.DefaultGroupsColorID))
                    {
                        // get the bounding rectange for cell. Use this if you want to reogniza if the context clicked is on the cell
                        Rectangle CellRect = dgMapColor.GetCellDisplayRectangle(1, dgMapColor.Rows[rowclicked].Index, false);
                        //Brings up Context Menu, allowing user to click items.
                        contextMenuMapColor.Show(dgMapColor, e.X, e.Y);
                    }
                }
                else
                {

                    if (dgMapColor.CurrentCell.ColumnIndex == 2) //Desired Column
                    {

                        dgMapColor.BeginEdit(true);
                        ColorPickerControl obj = dgMapColor.EditingControl as ColorPickerControl;
                    }

                }
            }
            catch (Exception) { }
        }
        /* Function: dgvMapColor_CellValueNeeded()
                 * Desc: TRies to retrieve a value from midStripe interface class
                 * with the index value of the cells. It is populated only when it is
                 * visible to the user.Uses For variable cell value retrievel.
                 * 
                 * 
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */
        private void dgMapColor_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // Requests are answered only when three things hold: setup has finished, the row
                // is below the cached total, and the column is a real column (the row header gives
                // -1). Nothing is cached here. Each Refresh asks the database again with the
                // current sort column and direction, so after a direction change the same row
                // index can show a different group.
                if (_isMapColorValueNeededEnabled == true && e.RowIndex < _totalColorSettings && e.ColumnIndex >= 0)
                {
                    object value = m_intfModuleLoader.GetDBInterface().MapColorSettingsDataReteriver(e.RowIndex, e.ColumnIndex, GroupSortColumn, IsGroupSortAscending);
                    // A null result leaves e.Value untouched, so the cell shows whatever the grid
                    // supplied.
                    if (value != null)
                    {
                        e.Value = value;
                    }
                }
            }
            catch (Exception) { }
        }
        /* Function: dgvMapColor_ColumnHeaderMouseClick
                 * Desc: Defines the desried behaviour for sorting through variable grid vie
                 * 
                 * 
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */

        void dgMapColor_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Only the GroupName header (index 1) sorts. Clicks on other headers do nothing.
                if (e.ColumnIndex == 1)
                {
                    this.GroupSortColumn = "GroupName";
                    // Flips the direction: true becomes false and false becomes true.
                    this.IsGroupSortAscending = (this.IsGroupSortAscending != true);

                    // Any open color edit is committed first, so it is stored against the row it
                    // was made on before the rows are fetched again in the new order. The glyph is
                    // then updated, and Refresh makes the grid request every visible cell again.
                    dgMapColor.EndEdit();
                    MapGridSortOrder();
                    dgMapColor.Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Detailed);
            }
        }
        /* Function: dgvMapColor_SortOrderSetter()
                 * Desc: Sets the glyph up/down based on ordering.
                 * 
                 * 
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */
        private void MapGridSortOrder()
        {
            try
            {
                // Every glyph is cleared first, so only the active sort column shows an arrow.
                // Indexing by GroupSortColumn throws if that name is not a column, and the error
                // is then shown through ExceptionManager.
                foreach (DataGridViewColumn column in dgMapColor.Columns)
                {
                    column.HeaderCell.SortGlyphDirection = SortOrder.None;
                }
                if (IsGroupSortAscending)
                {
                    dgMapColor.Columns[GroupSortColumn].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                }
                else
                {
                    dgMapColor.Columns[GroupSortColumn].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Detailed);
            }
        }
        /* Function: dgvMapColor_CurrentCellDirtyStateChanged()
                 * Desc: Populates values in local and server when a cell has changed
                 * state. This enables a direct commit.
                 * 
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */
        private void dgMapColor_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Committing as soon as the cell is dirty raises CellValueChanged while the picker
                // is still open, so the color is saved without waiting for the user to leave the
                // cell. Old error marks are cleared first so they do not stay beside a new edit.
                if (dgMapColor.IsCurrentCellDirty)
                {
                    ClearMapErrorProvider();
               
                    dgMapColor.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
            catch (Exception) { }
        }
         /* Function: SetToDefaultToolStripMenuItem_Click
                 * Desc: Sets a Maps color to default. This method resets the
                 * default color to use
                 * 
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */
        void SetToDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                dgMapColor.EndEdit();
                // SourceControl tells which grid was right-clicked, because both grids share this
                // menu. If it is not a DataGridView, the map grid is used.
                DataGridView sourceGrid = (contextMenuMapColor.SourceControl as DataGridView) ?? dgMapColor;
                // The right-click handler selected the row under the pointer. If nothing is
                // selected, indexing SelectedRows throws and the error is shown by the catch
                // below.
                DataGridViewRow row = sourceGrid.SelectedRows[0];
                // The GroupId cell is found by column name and read as text. The false flag
                // together with that ID resets a single group.
                m_intfModuleLoader.GetDBInterface().SetToDefault(false, row.Cells["GroupId"].Value.ToString());
                // Both grids are refreshed, because a reset made from either grid can change what
                // the other grid shows.
                dgMapColor.Refresh();
                dgvDefaultColors.Refresh();

            }
            catch (Exception ex)
            {
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Detailed);
            }
        }
        /* Function: SetAllToDefaultToolStripMenuItem_Click
                 * Desc: Resets everyMap Group to default color using the
                 * default color
                 * 
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */
        void SetAllToDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                dgMapColor.EndEdit();
                //Passing an empty group id since it is going to set everything to default.
                m_intfModuleLoader.GetDBInterface().SetToDefault(true, "");
                dgMapColor.Refresh();
                dgvDefaultColors.Refresh();
            }
            catch (Exception ex)
            {
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Detailed);
            }
        }
        /* Function: dgvMapGrid_CellValueChanged()
                 * Desc: Sets the Color pick Control props and set the
                 * dropdown color panel to false.
                 * 
                 * Input: sender, e
                 * Output: None
                 * 
                 * Return-val: None
                 */
        private void dgMapColor_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only color-column changes are stored. The group ID comes from Cells[0] of the
                // current row, and the color comes from the active picker and not from the cell
                // value.
                if (dgMapColor.CurrentCell.ColumnIndex == 2)
                {
                    DataGridViewRow r = dgMapColor.CurrentRow;
                    // The color is read from the editing control, so this path depends on the
                    // change coming from a picker commit. If there is no active editor, obj is
                    // null, and the exception is swallowed by the empty catch.
                    ColorPickerControl obj = dgMapColor.EditingControl as ColorPickerControl;
                    MapColorSettingsError ret = m_intfModuleLoader.GetDBInterface().UpdateMapColorSettingsInLocal(r.Cells[0].Value.ToString(), obj.Color);
                    // Only the two results below produce a message here. On NoError or any other
                    // result nothing is shown, and older errors were already cleared by
                    // ClearMapErrorProvider in the dirty-state handler.
                    if (ret == MapColorSettingsError.EqualToGroupColor)
                    {
                        // The steps run in this order: align the icon, clear old marks, set the
                        // new message on the grid, then show the panel's error image in
                        // pbxMapColorSettings.
                        errorProviderMap.SetIconAlignment(dgMapColor, ErrorIconAlignment.TopRight);
                         ClearMapErrorProvider();
                        errorProviderMap.SetError(dgMapColor, m_resourceManager.GetString("txtMapSettings_EqualToGroupColorError"));
                        pbxMapColorSettings.BackgroundImage = _panelErrorIndicator;
                        
                    }
                    else if (ret == MapColorSettingsError.EqualToCommonMemberColor)
                    {
                        errorProviderMap.SetIconAlignment(dgMapColor, ErrorIconAlignment.TopRight);
                        ClearMapErrorProvider();
                        errorProviderMap.SetError(dgMapColor, m_resourceManager.GetString("txtMapSettings_EqualToCommonMemberColorError"));                        
                        pbxMapColorSettings.BackgroundImage = _panelErrorIndicator;
                    }
                    
                    dgMapColor.Refresh();
                    // Once the value has been stored, the picker's drop-down look is turned off.
                    obj.DisplayAdapter.HasDropDownAppearance = false;

                }
            }
            catch { }
        }


        /// <summary>
        /// The dirty-state commit works the same way as for the map grid, so a color chosen here is
        /// stored at once through dgvDefaultColors_CellValueChanged.
        /// </summary>
        private void dgvDefaultColors_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvDefaultColors.IsCurrentCellDirty)
                {
                    ClearMapErrorProvider();
                    dgvDefaultColors.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Header clicks on this grid do not change the sort state, so the default grid stays in
        /// its setup order.
        /// </summary>
        private void dgvDefaultColors_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {        }

        private void dgvDefaultColors_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (dgvDefaultColors.CurrentCell.ColumnIndex == 2)
                {
                    DataGridViewRow r = dgvDefaultColors.CurrentRow;
                    ColorPickerControl obj = dgvDefaultColors.EditingControl as ColorPickerControl;
                    MapColorSettingsError ret = m_intfModuleLoader.GetDBInterface().UpdateMapColorSettingsInLocal(r.Cells[0].Value.ToString(), obj.Color);
                    // Unlike the map grid, every non-NoError result is reported, with its message
                    // looked up in _mapColorSettingsErrors using the result as the key. A
                    // successful save clears the whole error provider and removes the panel
                    // indicator.
                    if (ret != MapColorSettingsError.NoError)
                    {
                        errorProviderMap.SetIconAlignment(dgvDefaultColors, ErrorIconAlignment.TopRight);
                        ClearMapErrorProvider();
                        errorProviderMap.SetError(dgvDefaultColors, _mapColorSettingsErrors[ret]);
                        pbxMapColorSettings.BackgroundImage = _panelErrorIndicator;
                    }
                    else
                    {
                        errorProviderMap.Clear();
                        pbxMapColorSettings.BackgroundImage = null;
                    }

                    dgvDefaultColors.Refresh();
                    // The map grid is redrawn as well, because the reset handlers treat the two
                    // grids as linked and a change here can affect what the map grid shows.
                    dgMapColor.Refresh();
                    obj.DisplayAdapter.HasDropDownAppearance = false;

                }
            }
            catch { }
        }

        private void dgvDefaultColors_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // Requests use the same guard as the map grid: setup must be finished, the row
                // must be below _totalDefaultColorSettings, and the column index must not be
                // negative. The default-grid sort settings are sent with each request.
                if (_isDefaultColorValueNeededEnabled == true && e.RowIndex < _totalDefaultColorSettings && e.ColumnIndex >= 0)
                {
                    object value = m_intfModuleLoader.GetDBInterface().DefaultColorSettingsDataReteriver(e.RowIndex, e.ColumnIndex, DefaultColorSortColumn, IsDefaultColorSortAscending);
                    if (value != null)
                    {
                        e.Value = value;
                    }
                }
            }
            catch (Exception) { }
        }

        private void dgvDefaultColors_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // A hand cursor over the color column (index 2) signals that clicking there opens the
            // picker. Every other column shows the default cursor.
            if (e.ColumnIndex == 2)
                dgvDefaultColors.Cursor = Cursors.Hand;
            else
                dgvDefaultColors.Cursor = Cursors.Default;
        }

        private void dgMapColor_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // This is the same cursor hint, applied to the map grid's color column.
            if (e.ColumnIndex == 2)
                dgMapColor.Cursor = Cursors.Hand;
            else
                dgMapColor.Cursor = Cursors.Default;
        }
        #endregion
        private void btnExportRecordedFile_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog directoryDialog = new FolderBrowserDialog();
                DialogResult dirResult = DialogResult.None;
                // Only an OK result copies the chosen folder into txtExportRecordPath. Cancel
                // leaves the current path unchanged.
                dirResult = directoryDialog.ShowDialog();
                if (dirResult == System.Windows.Forms.DialogResult.OK)
                {
                    txtExportRecordPath.Text = directoryDialog.SelectedPath;
                }

            }

            catch (Exception ex)
            {
                // Errors are posted through _uiInterface as pop-up notifications and not rethrown.
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR_NOTIFICATION_POP_UP, Convert.ToString(ex.ToString()));
            }
        }
        #region PresetTonePreference
        /* Function:cmbxipatone_SelectedIndexChanged
             * Desc:The functionality of the function is playing the ipa tone selected in the combobox
             *
             * Input:sender, e
             * Output:None
             *
             * Return-val: Void
             */
        private void cmbxipatone_SelectedIndexChanged(object sender, EventArgs e)
        {
            // _stopTonePlay stops the tone playing on index change before form load.
            if (_stopTonePlayOnSelectIndex == false)
            {
                // The last combo item is a placeholder with no tone, and selecting it hides the
                // preview button. Every other index is used directly on IpaToneList, so the combo
                // and the list must be in the same order. For example, with 4 items, indexes 0 to
                // 2 play IpaToneList[0] to IpaToneList[2], and index 3 hides the button.
                int indexipa = cmbxIPATone.SelectedIndex;
               // here Its a Tone Dummy. list.
                if (cmbxIPATone.Items.Count - 1 == indexipa)
                {
                    ipaHideBtn();
                    return;
                }

                ToneHandler.Instance.PlayPreviewTone(ToneHandler.Instance.IpaToneList[indexipa].filename);

                // The preview button is shown again after a real tone is picked, which undoes an
                // earlier hide caused by the placeholder.
                ipaShowBtn();
            }
        }


        /* Function:cmbxmisscall_SelectedIndexChanged
             * Desc:The functionality of the function is playing the miss call tone selected in the combobox
             *
             * Input:sender, e
             * Output:None
             *
             * Return-val: Void
             */
        private void cmbxmisscall_SelectedIndexChanged(object sender, EventArgs e)
        {
            // _stopTonePlay stops the tone playing on index change before form load.
            if (_stopTonePlayOnSelectIndex == false)
            {
                // Uses the same placeholder rule for the miss-call combo: the last item hides the
                // button, and any other index is used directly on McaToneList.
                int indexmisscall = cmbxMissCallTone.SelectedIndex;
                // here Its a Tone Dummy. list.
                if (cmbxMissCallTone.Items.Count - 1 == indexmisscall)
                {
                    mcaHideBtn();
                    return;
                }
                // The tone plays right away on selection, so the user hears the choice without
                // pressing preview.
                ToneHandler.Instance.PlayPreviewTone(ToneHandler.Instance.McaToneList[indexmisscall].filename);

                mcaShowBtn();
            }
        }


        private void ipaPreviewTonebtn_MouseHover(object sender, EventArgs e)
        {
            // The tooltip is set on every hover. The hover image is used only when the selected
            // entry in _ipaToneNameList, indexed by the combo's SelectedIndex, is not
            // strIPAMCANone, so the placeholder entry keeps its plain image.
            toolTipRefresh.SetToolTip(btnIPATonePreview, m_resourceManager.GetString("txtTonePlayPreviewbtn_tooltipname"));
            if (_ipaToneNameList[cmbxIPATone.SelectedIndex].ToString() != strIPAMCANone)
            {
                btnIPATonePreview.BackgroundImage= _tonePreviewIconHover;
            }
        }
        private void mcaPreviewTonebtn_MouseHover(object sender, EventArgs e)
        {
            toolTipRefresh.SetToolTip(btnMissCallTonePreview, m_resourceManager.GetString("txtTonePlayPreviewbtn_tooltipname"));
            // Applies the same check to the miss-call button, using _mcaToneNamelist with the
            // miss-call combo's index.
            if (_mcaToneNamelist[cmbxMissCallTone.SelectedIndex].ToString() != strIPAMCANone)
            {
                btnMissCallTonePreview.BackgroundImage = _tonePreviewIconHover;
            }
        }

        private void ipaPreviewTonebtn_MouseDown(object sender, MouseEventArgs e)
        {
            // The preview buttons use three images: Down on a mouse or key press, Hover on mouse
            // release, and Up on key release, mouse leave or focus leave.
            btnIPATonePreview.BackgroundImage = _tonePreviewIconDown;
        }

        private void ipaPreviewTonebtn_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse goes back to the hover image, because the pointer is still over
            // the button.
            btnIPATonePreview.BackgroundImage = _tonePreviewIconHover;
        }
        private void btnIPATonePreview_Leave(object sender, EventArgs e)
        {
            btnIPATonePreview.BackgroundImage = _tonePreviewIconUp;
        }

        private void ipaPreviewTonebtn_KeyDown(object sender, KeyEventArgs e)
        {
            btnIPATonePreview.BackgroundImage = _tonePreviewIconDown;
        }
        private void ipaPreviewTonebtn_KeyUp(object sender, KeyEventArgs e)
        {
            btnIPATonePreview.BackgroundImage = _tonePreviewIconUp;
        }

        private void mcaPreviewTonebtn_MouseDown(object sender, MouseEventArgs e)
        {
            // The miss-call button uses the same image states as the other preview button.
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconDown;
        }

        private void mcaPreviewTonebtn_MouseUp(object sender, MouseEventArgs e)
        {
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconHover;
        }

        private void btnMissCallTonePreview_Leave(object sender, EventArgs e)
        {
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconUp;
        }
        /* Function:ipaPreviewTonebtn_Click
                 * Desc:The functionality of the function is playing the picked ipa tone
                 *
                 * Input:sender, e
                 * Output:None
                 *
                 * Return-val: Void
                 */
        private void ipaPreviewTonebtn_Click(object sender, EventArgs e)
        {
            // Replays the current selection using the same placeholder check as the combo handler,
            // but it never changes the button's visibility.
            int indexipa = cmbxIPATone.SelectedIndex;
            // here Its a Tone Dummy. list.
            if (cmbxIPATone.Items.Count - 1 == indexipa)
                return;

            ToneHandler.Instance.PlayPreviewTone(ToneHandler.Instance.IpaToneList[indexipa].filename);

        }

        /* Function:mcaPreviewTonebtn_Click
        * Desc:The functionality of the function is playing the picked mca tone
        *
        * Input:sender, e
        * Output:None
        *
        * Return-val: Void
        */
        private void mcaPreviewTonebtn_Click(object sender, EventArgs e)
        {
            // Applies the same replay and placeholder check to the miss-call tone, indexing
            // McaToneList.
            int indexmisscall = cmbxMissCallTone.SelectedIndex;
            // here Its a Tone Dummy. list.
            if (cmbxMissCallTone.Items.Count - 1 == indexmisscall)
                return;

            ToneHandler.Instance.PlayPreviewTone(ToneHandler.Instance.McaToneList[indexmisscall].filename);

        }

        private void mcaPreviewTonebtn_KeyDown(object sender, KeyEventArgs e)
        {
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconDown;
        }
        private void mcaPreviewTonebtn_KeyUp(object sender, KeyEventArgs e)
        {
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconUp;
        }
        private void ipaPreviewTonebtn_MouseLeave(object sender, EventArgs e)
        {
            btnIPATonePreview.BackgroundImage = _tonePreviewIconUp;
        }
        private void mcaPreviewTonebtn_MouseLeave(object sender, EventArgs e)
        {
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconUp;
        }
        /// <summary>
        /// Formats a number of seconds as hours, minutes and seconds with two digits each. For
        /// example, 3725 gives "01:02:05". Hours do not wrap at 24, so 90000 gives "25:00:00", and
        /// 100 hours or more prints three digits. If the input cannot be converted to an int, an
        /// error is posted and an empty string is returned.
        /// </summary>
        private string ConvertSecondsToHHmmss(object seconds)
        {
            string conversionResult = string.Empty;
            try
            {
                // Convert.ToInt32 turns a null argument into 0, which formats as "00:00:00".
                int duration = Convert.ToInt32(seconds);

                //Convertig duration in seconds to string in this formate Hours:Minutes:Seconds
                conversionResult = String.Format("{0:00}:{1:00}:{2:00}", duration / 3600, (duration / 60) % 60, duration % 60);

            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR_NOTIFICATION_POP_UP, Convert.ToString(ex.ToString()));
            }
            return conversionResult;
        }

        /// <summary>
        /// Reads fixed positions: characters 0 and 1 are hours, 3 and 4 are minutes, and 6 and 7
        /// are seconds. The separators are not checked, so the layout only fits two-digit hours.
        /// Text that is too short or not numeric makes the conversion throw; an error is posted and
        /// 0 is returned.
        /// </summary>
        private int ConvertHHmmssToSeconds(string timeinHHmmss)
        {
            int convSec = 0;
            try
            {
                int hh = Convert.ToInt32(timeinHHmmss.Substring(0, 2));
                int mm = Convert.ToInt32(timeinHHmmss.Substring(3, 2));
                int ss = Convert.ToInt32(timeinHHmmss.Substring(6, 2));
                // For example, "01:02:05" gives 1 * 3600 + 2 * 60 + 5 = 3725, which reverses
                // ConvertSecondsToHHmmss for any value under 100 hours.
                convSec = (hh * 60 * 60) + (mm * 60) + ss;

            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR_NOTIFICATION_POP_UP, Convert.ToString(ex.ToString()));
            }
            return convSec;
        }

        #region NOApplicationHook

        /// <summary>
        /// A null event does nothing. Otherwise the method does four things: it loads and shows the
        /// stored interval and duration, saves the event's four member-count limits, shows the
        /// event's ranges, and then handles each setting. If the event's minimum is above its
        /// maximum, the default value is shown; if not, a stored value outside the range is
        /// replaced by the minimum. The text boxes are then saved back as seconds.
        /// </summary>
        public void SetOndemandBoundaries(CUIEvent cUIEvent)
        {
            bool isOndemandIntervalWithinBoundaries = true;
            bool isOndemandDurationWithinBoundaries = true;
            try
            {
                if (cUIEvent != null)
                {
                    // The stored values are read as text parameters, and any value that is not
                    // numeric throws and is logged by the catch.
                    Int32 ondemandInterval = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ONDEMANDINTERVAL"));
                    Int32 ondemandDuration = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ONDEMANDDURATION"));
                    txtFrequency.Text = ConvertSecondsToHHmmss(ondemandInterval);
                    txtDuration.Text = ConvertSecondsToHHmmss(ondemandDuration);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ONDEMANDGUARDTIME", Convert.ToString(cUIEvent.m_nGaurdTimer),null);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ODLMAXCONTINIOUSCOUNT", Convert.ToString(cUIEvent.m_nMaxContiniousMemberCount),null);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ODLMAXSNAPSHOTCOUNT", Convert.ToString(cUIEvent.m_nMaxOnetimeMemberCount),null);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ODLMAXMEMBERCOUNT", Convert.ToString(cUIEvent.m_nMaxMemberCount),null);
                    
                    // The labels are first filled from the event's limits. The reversed-limit
                    // branches below overwrite them using the cached limits.
                    lblIntervalBoundaries.Text = "  " + GetBoundaries(cUIEvent.m_nMinInterval, cUIEvent.m_nMaxInterval);
                    lblDurationBoundaries.Text = "  " + GetBoundaries(cUIEvent.m_nMinDuration, cUIEvent.m_nMaxDuration);
                
                    // When the limits are reversed, the cached minimum and maximum are left
                    // unchanged, so SetOndemandDefaultDuration shows the limits from the last
                    // valid event.
                    if (cUIEvent.m_nMinDuration > cUIEvent.m_nMaxDuration)
                    {//error condition
                        SetOndemandDefaultDuration();
                        isOndemandDurationWithinBoundaries = false;
                    }
                    if (cUIEvent.m_nMinInterval > cUIEvent.m_nMaxInterval)
                    {//error condition
                        SetOndemandDefaultFrequency();
                        isOndemandIntervalWithinBoundaries = false;
                    }
                    if (isOndemandDurationWithinBoundaries)
                    {
                        //duration
                        if (ondemandDuration < cUIEvent.m_nMinDuration || ondemandDuration > cUIEvent.m_nMaxDuration)
                        {
                            txtDuration.Text = ConvertSecondsToHHmmss(cUIEvent.m_nMinDuration);
                        }
                        // Both checks together mean "differs from the event's value", so after
                        // these assignments the cached limits equal the event's limits.
                        if (m_nOndemandMinDuration < cUIEvent.m_nMinDuration || m_nOndemandMinDuration > cUIEvent.m_nMinDuration)
                        {
                            m_nOndemandMinDuration = cUIEvent.m_nMinDuration;
                        }
                        if (m_nOndemandMaxDuration < cUIEvent.m_nMaxDuration || m_nOndemandMaxDuration > cUIEvent.m_nMaxDuration)
                        {
                            m_nOndemandMaxDuration = cUIEvent.m_nMaxDuration;
                        }
                    }
                    if (isOndemandIntervalWithinBoundaries)
                    {
                        //frequency
                        if (ondemandInterval < cUIEvent.m_nMinInterval || ondemandInterval > cUIEvent.m_nMaxInterval)
                        {
                            txtFrequency.Text = ConvertSecondsToHHmmss(cUIEvent.m_nMinInterval);
                        }
                        if (m_nOndemandMinInterval < cUIEvent.m_nMinInterval || m_nOndemandMinInterval > cUIEvent.m_nMinInterval)
                        {
                            m_nOndemandMinInterval = cUIEvent.m_nMinInterval;
                        }
                        if (m_nOndemandMaxInterval < cUIEvent.m_nMaxInterval || m_nOndemandMaxInterval > cUIEvent.m_nMaxInterval)
                        {
                            m_nOndemandMaxInterval = cUIEvent.m_nMaxInterval;
                        }
                    }
                    // Moving the caret to the start keeps the beginning of the time text in view.
                    txtFrequency.SelectionStart = 0;
                    txtDuration.SelectionStart = 0;
                    // Both settings are written back on every call, including values that did not
                    // change. A default shown by a reversed-limit branch is saved this way too.
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ONDEMANDDURATION", Convert.ToString(ConvertHHmmssToSeconds(txtDuration.Text)),null);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ONDEMANDINTERVAL", Convert.ToString(ConvertHHmmssToSeconds(txtFrequency.Text)),null);
                }

            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR_NOTIFICATION_POP_UP, Convert.ToString(ex.ToString()));
            }
        }
        public void SetOndemandDefaultFrequency()
        {
            try
            {
                // Only the text box and the label are set here, and nothing is saved. When this
                // runs from SetOndemandBoundaries, the final UpdateParamValues calls there store
                // the default.
                txtFrequency.Text = ConvertSecondsToHHmmss(m_nOndemandDefaultInterval);
                lblIntervalBoundaries.Text = "  " + GetBoundaries(m_nOndemandMinInterval, m_nOndemandMaxInterval);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR_NOTIFICATION_POP_UP, Convert.ToString(ex.ToString()));
            }
        }
        public void InitializeOndemandConfiguration()
        {
            try
            {
                // Shows the stored values without checking any limits. If a conversion fails, the
                // error is logged and the boxes may be left partly updated.
                Int32 ondemandInterval = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ONDEMANDINTERVAL"));
                Int32 ondemandDuration = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ONDEMANDDURATION"));
                
                txtFrequency.Text = ConvertSecondsToHHmmss(ondemandInterval);
                txtDuration.Text = ConvertSecondsToHHmmss(ondemandDuration);
                txtFrequency.SelectionStart = 0;
                txtDuration.SelectionStart = 0;
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR_NOTIFICATION_POP_UP, Convert.ToString(ex.ToString()));
            }
        }

        /* Function:Set_OndemandDurationDefault()
             * Desc:This function will set the Ondemand Duration to default value.
             *
             * Input:None
             * Output:None
             *
             * Return-val: Void
             */
        public void SetOndemandDefaultDuration()
        {
            try
            {
                // Fills the duration box with m_nOndemandDefaultDuration and shows the cached
                // duration limits. Like the frequency version, it saves nothing on its own.
                txtDuration.Text = ConvertSecondsToHHmmss(m_nOndemandDefaultDuration);
                lblDurationBoundaries.Text = "  " + GetBoundaries(m_nOndemandMinDuration, m_nOndemandMaxDuration);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR_NOTIFICATION_POP_UP, Convert.ToString(ex.ToString()));
            }
        } 
        #endregion
        #endregion

    }
}
