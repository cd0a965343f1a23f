/*
 * Lists call notifications in a dockable window whose grid runs in virtual mode: the row count and
 * every cell value are pulled from the database interface on demand, ordered by a sort clause kept
 * in two fields. The host must call setResourceManager before the form loads and before
 * PopulateNonMonitoredGroups, because loading, column setup and the handlers use the resources,
 * logger, module loader and date/time formats it stores. PopulateNonMonitoredGroups builds the
 * columns and sets the first row count, UpdateNonMonitoredGroup re-reads the count and repaints,
 * and header clicks change the sort clause before a repaint. A mouse press on a pre-arranged group
 * row either attaches a Join menu or starts a drag of the group. Join starts a group or one-to-one
 * call and, when the notification is not yet Attended, updates its action status in the database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DravaVel;
using System.Reflection;
using System.Collections;
using System.Resources;
using ModuleLoader;
using Dispatcher.Exception;

namespace DispatcherUI
{
    /// <summary>
    /// Grid data is not held in the form: each visible cell is fetched through CellValueNeeded, so
    /// the form keeps only the row count, the sort clause and the two tables handed to
    /// PopulateNonMonitoredGroups.
    /// </summary>
    public class frmNonMonitoredActiveGroupCalls : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        private System.Resources.ResourceManager m_resourceManager;
        /// <summary>
        /// Never placed on the form; its Enabled flag only serves as the switch FormClosing reads,
        /// and Load sets it false so closing is refused.
        /// </summary>
        private Button m_btnFormCloseDisable;
        /// <summary>
        /// Table handed in by PopulateNonMonitoredGroups; only UpdateDataSource reads it, as the
        /// source of the filtered view.
        /// </summary>
        private DataTable m_dtNonMonitoredGroup;
        private IUIInterface m_tUIInterface;
        private IModuleLoader m_tModuleLoader;
        private int m_nCurrentRow;
        private int m_nCurrentColumn;
        private string m_strFormName;
        private ArrayList m_tGroupMembers;
        /// <summary>
        /// Read from the DATEFORMAT and TIMEFORMAT parameters in setResourceManager and joined with
        /// a space into the CallTimeStamp column format.
        /// </summary>
        private string m_strDateFormat;
        private string m_strTimeFormat;
        /// <summary>
        /// Table handed in by PopulateNonMonitoredGroups; its CDEGroupID values are the groups
        /// UpdateDataSource excludes from the view.
        /// </summary>
        private DataTable m_dtMonitredList;
        string strMonitoredGroup;
        /// <summary>
        /// Filtered view built by UpdateDataSource and bound as the grid's DataSource; replaced on
        /// each call.
        /// </summary>
        DataView dtView = null;
        CurrentCallInfo m_tCallInfo;
        /// <summary>
        /// Row count reported by the database; both virtual-mode handlers ignore rows at or beyond
        /// it, so it has to change together with the grid's RowCount.
        /// </summary>
        public int m_nTotalRecords;
        /// <summary>
        /// Data column name and direction, joined as e.g. "CallTimeStamp DESC" and passed to the
        /// retriever for every cell; header clicks change both.
        /// </summary>
        private string m_strSortColumnName;
        private string m_strSortOrder;

        private IContainer components;
        private DataGridView dataGridViewNonMonitoredActiveGroupCalls;
        private ContextMenuStrip contextMenuStripNonMonitoredGroup;
        private ToolStripMenuItem joinToolStripMenuItem;

        public  frmNonMonitoredActiveGroupCalls()
        {
            try
            {
                InitializeComponent();
                KnCustomDataGridviewExtension.OpenRowMenus(dataGridViewNonMonitoredActiveGroupCalls);

                m_btnFormCloseDisable = new Button();
                m_nTotalRecords = 0;
                // Start sorted by CallTimeStamp descending; because SortOrder toggles one shared
                // direction, the first header click switches to ASC.
                m_strSortColumnName = "CallTimeStamp";
                m_strSortOrder = "DESC";
            }
            catch (Exception tException)
            {
                // A failure during construction is only shown in a message box; the form object is
                // still returned.
                ExceptionManager.Instance.Display(tException.Message, tException, FormDisplayType.MessageBox);
            }
        }

        /// <summary>
        /// Needs setResourceManager to have run: the logger and resource manager used here are null
        /// before that, and this handler has no try/catch.
        /// </summary>
        private void frmNonMonitoredActiveGroupCalls_Load(object sender, System.EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Disabling the hidden button makes FormClosing cancel close requests from here on,
            // until m_btnFormCloseDisable is enabled again.
            m_btnFormCloseDisable.Enabled = false;
            SetupNonMonitoredActiveGroupsUI();
            // The Join menu icon comes from the resource entry "Joincall"; the cast fails if that
            // entry is not an Image.
            joinToolStripMenuItem.Image = (Image)(m_resourceManager.GetObject("Joincall"));
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Stores the shared services and reads the date and time formats; returns 0 on success and
        /// -1 after logging and showing any exception. The ref parameter is only read, never
        /// reassigned.
        /// </summary>
        public int setResourceManager(ref System.Resources.ResourceManager tResourceManager, IUIInterface tUIInterface
                                    , IModuleLoader tModuleLoader)
        {
            try
            {
               
                m_resourceManager = tResourceManager;
                m_tUIInterface = tUIInterface;
                m_tModuleLoader = tModuleLoader;

                // These formats are applied in PrepareDataGrid, so this method has to run before
                // PopulateNonMonitoredGroups; otherwise the CallTimeStamp format is built from
                // unset strings.
                m_strDateFormat = m_tModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString();
                m_strTimeFormat = m_tModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT").ToString();
                return 0;
            }//end of try
            catch (System.Exception e)
            {
                // The catch logs through m_tUIInterface, which relies on the assignments above
                // having completed before the failing database call.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Critical, this.GetType().FullName
                   + "." + MethodBase.GetCurrentMethod().Name + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.MessageBox);
                return -1;
            }//end of Catch
        }
        /// <summary>
        /// Sets the window title from m_strFormName; Load ignores its 0/-1 result.
        /// </summary>
        private int SetupNonMonitoredActiveGroupsUI()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                this.Text = m_strFormName;
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return 0;
            }//end of Try
            catch (System.Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Critical, this.GetType().FullName
                   + "." + MethodBase.GetCurrentMethod().Name + e.ToString());
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return -1;
            }//end of Catch
        }

        /// <summary>
        /// Cancel is the inverse of the hidden button's Enabled flag: disabled, as after Load,
        /// keeps the window open; enabled lets it close.
        /// </summary>
        private void frmNonMonitoredActiveGroupCalls_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !(m_btnFormCloseDisable.Enabled);
        }

        /// <summary>
        /// Builds the columns, keeps the two tables for UpdateDataSource and sizes the virtual grid
        /// from the database count; returns 0, or -1 after logging and showing the error.
        /// </summary>
        public int PopulateNonMonitoredGroups(DataTable tDtNonMonitoredGroup, DataTable tDtMonitredList)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Columns must exist before RowCount is set, and CellValueNeeded passes each
                // column's index to the retriever, so the add order in PrepareDataGrid decides
                // what each index asks for.
                PrepareDataGrid();
                m_dtNonMonitoredGroup = tDtNonMonitoredGroup;
                m_dtMonitredList = tDtMonitredList;
                #region Virtual Mode Code
                m_nTotalRecords = m_tModuleLoader.GetDBInterface().CallNotificationDataRetreiverCount();
                // Setting RowCount makes the grid create that many rows and raise CellValueNeeded
                // for the visible cells; a count of 0 leaves the grid empty.
                dataGridViewNonMonitoredActiveGroupCalls.RowCount = m_nTotalRecords;
                #endregion
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
             
                return 0;
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Critical, this.GetType().FullName
                   + "." + MethodBase.GetCurrentMethod().Name + e.ToString());

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.MessageBox);
                return -1;
            }
        }

        /// <summary>
        /// Joins the CDEGroupID of every monitored-list row into a comma list for an IN clause,
        /// e.g. rows 12 and 15 give "12,15," and then "12,15" after trimming. On an exception the
        /// error is shown and the text built so far is returned.
        /// </summary>
        public string NonMonitorFilterText()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            string strFilterText = string.Empty; ;

           
            try
            {
                    // Reading a column of a row marked Deleted throws, which is why
                    // UpdateDataSource calls AcceptChanges before calling this.
                    foreach (DataRow dr in m_dtMonitredList.Rows)
                    {
                       strFilterText = strFilterText + dr["CDEGroupID"].ToString() + "," ;
                    }
                    // Trim removes commas at both ends, so an empty table yields an empty string;
                    // UpdateDataSource avoids putting that into NOT IN ().
                    strFilterText = strFilterText.Trim(new char[] { ',' });
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Critical, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.MessageBox);

            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return strFilterText;
        }

        /// <summary>
        /// Binds the grid to a view of the non-monitored table limited to rows with IsExpired = 0
        /// whose CDEGroupID is null or not in the monitored list. Errors are logged and shown, and
        /// since binding is the last step the grid keeps its previous DataSource.
        /// </summary>
        public void UpdateDataSource()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // AcceptChanges drops rows marked Deleted and commits the rest, so both the filter
                // list and the view see only current rows.
                m_dtMonitredList.AcceptChanges();
                m_dtNonMonitoredGroup.AcceptChanges();
                dtView = new DataView(m_dtNonMonitoredGroup);
                // An empty monitored list would produce "NOT IN ()", so in that case only the
                // expiry test is used.
                if (m_dtMonitredList.Rows.Count != 0)
                {
                    // With monitored groups 12 and 15 the filter reads "IsExpired = 0 AND
                    // (CDEGroupID is null OR CDEGroupID NOT IN (12,15))"; the null test keeps rows
                    // with no group.
                    dtView.RowFilter = "IsExpired = 0 AND (CDEGroupID is null OR CDEGroupID NOT IN (" + NonMonitorFilterText().ToString() + "))";
                }
                else
                    dtView.RowFilter = "IsExpired = 0";

                dataGridViewNonMonitoredActiveGroupCalls.DataSource = dtView;
                
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Critical, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.MessageBox);
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        }
        #region Virtual Mode Callbacks
        /// <summary>
        /// Switches the grid to virtual mode and adds three unbound image columns and fourteen text
        /// columns, then hides those that only feed tooltips, drag data or calls. With no designer
        /// columns the indices run 0 CallTypeImage, 1 DirectionImage, 2 ActionStatusImage, 3
        /// GroupName, 7 CallTimeStamp, 9 SessionID, 11 CDEGroupID up to 16 IsIncoming, and
        /// CellValueNeeded hands these indices to the retriever.
        /// </summary>
        void PrepareDataGrid()
        {
            dataGridViewNonMonitoredActiveGroupCalls.VirtualMode = true;
            System.Windows.Forms.DataGridViewImageColumn TImagecolumn = new System.Windows.Forms.DataGridViewImageColumn();
            TImagecolumn.Name = "CallTypeImage";
            System.Windows.Forms.DataGridViewImageColumn TDirectionColumn = new DataGridViewImageColumn();
            TDirectionColumn.Name = "DirectionImage";
            System.Windows.Forms.DataGridViewImageColumn TActionimagecolumn = new System.Windows.Forms.DataGridViewImageColumn();
            TActionimagecolumn.Name = "ActionStatusImage";
            // The order of these Add calls fixes each column's index; reordering them changes
            // which value the retriever is asked for in each column.
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add(TImagecolumn);
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add(TDirectionColumn);
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add(TActionimagecolumn);
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("GroupName","GroupName");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("PeerName","PeerName");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("PeerMDN","PeerMDN");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("CallType","CallType");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("CallTimeStamp","CallTimeStamp");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("CallDuration","CallDuration");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("SessionID","SessionID");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("CallStatus","CallStatus");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("CDEGroupID","CDEGroupID");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("ActionStatus","ActionStatus");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("IsExpired","IsExpired");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("CallNotificationID","CallNotificationID");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("DispatcherID","DispatcherID");
            dataGridViewNonMonitoredActiveGroupCalls.Columns.Add("IsIncoming","IsIncoming");
        
            
            //Set visibility of the columns.
            dataGridViewNonMonitoredActiveGroupCalls.Columns["PeerName"].Visible = true;
            // Hidden columns still get values through CellValueNeeded when their Value is read,
            // which CellFormatting, CellMouseDown and the Join handler depend on.
            dataGridViewNonMonitoredActiveGroupCalls.Columns["PeerMDN"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallDuration"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CDEGroupID"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["IsExpired"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallNotificationID"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["DispatcherID"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallType"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallStatus"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatus"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["IsIncoming"].Visible = false;




            dataGridViewNonMonitoredActiveGroupCalls.Columns["DirectionImage"].Visible = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTypeImage"].Visible = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatusImage"].Visible = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTimeStamp"].Visible = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["SessionID"].Visible = false;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["GroupName"].Visible = true;

            //Initialize column properties.
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTypeImage"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTypeImage"].HeaderText = "";
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTypeImage"].ReadOnly = true;
            // Programmatic stops the grid from sorting this column by itself;
            // ColumnHeaderMouseClick maps the click to a sort clause instead.
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTypeImage"].SortMode = DataGridViewColumnSortMode.Programmatic;

            dataGridViewNonMonitoredActiveGroupCalls.Columns["DirectionImage"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["DirectionImage"].HeaderText = string.Empty;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["DirectionImage"].ReadOnly = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["DirectionImage"].SortMode = DataGridViewColumnSortMode.Programmatic;

            dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatusImage"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatusImage"].HeaderText = string.Empty;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatusImage"].ReadOnly = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatusImage"].SortMode = DataGridViewColumnSortMode.Programmatic;

            dataGridViewNonMonitoredActiveGroupCalls.Columns["GroupName"].ReadOnly = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["GroupName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

            dataGridViewNonMonitoredActiveGroupCalls.Columns["PeerName"].ReadOnly = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["PeerName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // PeerName has no mapping in ColumnHeaderMouseClick and is marked not sortable here.
            dataGridViewNonMonitoredActiveGroupCalls.Columns["PeerName"].SortMode = DataGridViewColumnSortMode.NotSortable;

            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTimeStamp"].ReadOnly = true;
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTimeStamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // The format joins the two database formats, e.g. "dd/MM/yyyy" and "HH:mm" give
            // "dd/MM/yyyy HH:mm"; CellFormatting supplies the DateTime it is applied to.
            dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTimeStamp"].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;

        }
        #endregion

        /// <summary>
        /// Re-reads the row count and repaints so visible cells are fetched again, picking up
        /// changed notifications. Returns 0, or -1 after logging and showing the error.
        /// </summary>
        public int UpdateNonMonitoredGroup()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                #region Virtual Mode Code
                m_nTotalRecords = m_tModuleLoader.GetDBInterface().CallNotificationDataRetreiverCount();
                dataGridViewNonMonitoredActiveGroupCalls.RowCount = m_nTotalRecords;
                // Refresh repaints, and in virtual mode repainting raises CellValueNeeded again,
                // so changed rows appear without rebinding.
                dataGridViewNonMonitoredActiveGroupCalls.Refresh();
                #endregion
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return 0;
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Critical, this.GetType().FullName
                   + "." + MethodBase.GetCurrentMethod().Name + e.ToString());
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.MessageBox);
                return -1;
            }
        }

        /// <summary>
        /// A right press on a pre-arranged group row, while GetCurrentCallInfo reports an empty
        /// SessionID, attaches the Join menu to that row; a left press on such a row starts a drag
        /// carrying the group's ID, name and session.
        /// </summary>
        private void dataGridViewNonMonitoredActiveGroupCalls_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Presses on the column header (row -1) or row header (column -1) are ignored.
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                // Moving the current cell first lets the checks below read the pressed row through
                // CurrentRow.
                dataGridViewNonMonitoredActiveGroupCalls.CurrentCell = dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells[e.ColumnIndex];
                CurrentCallInfo tCurrentCallInfo = m_tUIInterface.GetCurrentCallInfo();
                if (e.Button == MouseButtons.Right && String.Compare(tCurrentCallInfo.SessionID,"") == 0 && (CallTypes)dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CallType"].Value == CallTypes.CALL_TYPE_PRE_ARRANGED_GROUP)
                {
                    // The strip is set per row, so only rows that passed this test carry the Join
                    // menu.
                    dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.ContextMenuStrip = contextMenuStripNonMonitoredGroup;
                }
                if (e.Button == MouseButtons.Left && dataGridViewNonMonitoredActiveGroupCalls.CurrentRow != null && (CallTypes)dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CallType"].Value == CallTypes.CALL_TYPE_PRE_ARRANGED_GROUP)
                {
                    CMonitoredGroup tMonitorGroup = new CMonitoredGroup();
                    // CDEGroupID, GroupName and SessionID are hidden columns, read here through
                    // CellValueNeeded.
                    tMonitorGroup.strGroupID = dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CDEGroupID"].Value.ToString();
                    tMonitorGroup.strGroupName = dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["GroupName"].Value.ToString();
                    tMonitorGroup.strSessionID = dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["SessionID"].Value.ToString();
                    tMonitorGroup.nSourceForm = 2;

                    // DoDragDrop blocks until the drop completes or is cancelled, and offers only
                    // the Copy effect.
                    dataGridViewNonMonitoredActiveGroupCalls.DoDragDrop(tMonitorGroup, DragDropEffects.Copy);
                }
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Works on CurrentRow: with a CDEGroupID it checks the group is active, loads member names
        /// and asks CallStateManager to join the row's session; when that cell holds DBNull it
        /// places a one-to-one call to the row's PeerMDN and PeerName instead.
        /// </summary>
        private void joinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            if (dataGridViewNonMonitoredActiveGroupCalls.CurrentRow != null)
            {
                if (dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CDEGroupID"].Value != System.DBNull.Value)
                {
                    // An inactive group stops here with an error box, so no call starts and the
                    // action status is left unchanged.
                    if (false == m_tModuleLoader.GetDBInterface().IsGroupActive(dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CDEGroupID"].Value.ToString()))
                    {
                        MessageBox.Show(m_resourceManager.GetString("txtLogsMsgBoxCaptionGroup") + m_resourceManager.GetString("txtLogsMsgBoxTextDoesNotExist"), m_resourceManager.GetString("txtLogsMsgBoxCaptionCall"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    ArrayList tArrayGroupMembers = new ArrayList();
                    tArrayGroupMembers = m_tModuleLoader.GetDBInterface().GetGroupMembersName(dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CDEGroupID"].Value.ToString());
                    JoinGroupCallReqDetails tJoinGroupDetails = new JoinGroupCallReqDetails();
                    tJoinGroupDetails.SessionID = dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["SessionID"].Value.ToString();
                    tJoinGroupDetails.ID = dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CDEGroupID"].Value.ToString();
                    ((CallReqDetails)tJoinGroupDetails).NameList = tArrayGroupMembers;
                    // The join request carries the row's SessionID, the group ID and the member
                    // names read from the database.
                    CallStateManager.Instance.InitiateCall(tJoinGroupDetails);
                }
                else
                {
                    OneToOneCallReqDetails tOneToOneCallReqDetails = new OneToOneCallReqDetails();
                    tOneToOneCallReqDetails.MDN = dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["PeerMDN"].Value.ToString();
                    tOneToOneCallReqDetails.Name = dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["PeerName"].Value.ToString();
                    CallStateManager.Instance.InitiateCall(tOneToOneCallReqDetails);
                      
                }

                // After either call, a notification that is not yet Attended is updated in the
                // database and the row repainted so its ActionStatusImage cell is fetched again.
                if (((ActionStatus)dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["ActionStatus"].Value) != ActionStatus.Attended)
                {
                    UpdateActionStatus();
                    DataGridViewCellValueEventArgs tDataGridViewCellValueEventArgs = new DataGridViewCellValueEventArgs(dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["ActionStatusImage"].ColumnIndex, dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Index);
                    dataGridViewNonMonitoredActiveGroupCalls_CellValueNeeded(this, tDataGridViewCellValueEventArgs);
                    // Refresh makes the grid raise CellValueNeeded for the visible cells, which is
                    // what pulls the updated status from the database.
                    dataGridViewNonMonitoredActiveGroupCalls.Refresh();
                }
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
  
        }
        /// <summary>
        /// Passes only the current row's CallTimeStamp to the database update; it needs a non-null
        /// CurrentRow, which the Join handler checks before calling.
        /// </summary>
        void UpdateActionStatus()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // Convert.ToDateTime accepts a DateTime or a parsable string; a null cell value
            // converts to DateTime.MinValue rather than throwing.
            DateTime tDataTime = Convert.ToDateTime(dataGridViewNonMonitoredActiveGroupCalls.CurrentRow.Cells["CallTimeStamp"].Value);

            m_tModuleLoader.GetDBInterface().UpdateRejoinCallNotificationActionStatus(tDataTime);

            m_tUIInterface.postLoggertNotification(eLogMesssageType.Trace, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sets tooltips on the three image columns from their hidden companion columns and turns
        /// CallTimeStamp into local time. Any exception is logged with its cell position and the
        /// cell keeps its default value.
        /// </summary>
        private void dataGridViewNonMonitoredActiveGroupCalls_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {

                // Rows at or beyond m_nTotalRecords and header cells are skipped, the same bounds
                // CellValueNeeded uses.
                if ((e.RowIndex < m_nTotalRecords) && (e.ColumnIndex >= 0))
                {
                    if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTypeImage"].Index)
                    {
                        // Reading a hidden cell's Value raises CellValueNeeded for it, so each
                        // tooltip costs one retriever call.
                        if (dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallType"].Value != null)
                        {
                            // Call types other than the three tested here leave the tooltip
                            // unchanged.
                            if ((CallTypes)dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallType"].Value == CallTypes.CALL_TYPE_ONE_TO_ONE)
                            {
                                dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallTypeImage"].ToolTipText = m_resourceManager.GetString("txtGenericCallTypeOneToOneCall");
                            }

                            else if ((CallTypes)dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallType"].Value == CallTypes.CALL_TYPE_ADHOC_GROUP)
                            {
                                dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallTypeImage"].ToolTipText = m_resourceManager.GetString("txtGenericCallTypeAdhocCall");
                            }
                            else if ((CallTypes)dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallType"].Value == CallTypes.CALL_TYPE_PRE_ARRANGED_GROUP)
                                dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallTypeImage"].ToolTipText = m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");
                        }
                    }
                    else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["DirectionImage"].Index)
                    {
                        if (dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["IsIncoming"].Value != null)
                        {
                            // IsIncoming true gives the incoming text and false the outgoing text;
                            // a value that is not a bool makes the cast throw, which the catch
                            // logs.
                            if ((bool)dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["IsIncoming"].Value)
                            {
                                dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["DirectionImage"].ToolTipText = m_resourceManager.GetString("txtGenericDirectionIncoming");
                            }
                            else if (!(bool)dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["IsIncoming"].Value)
                            {
                                dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["DirectionImage"].ToolTipText = m_resourceManager.GetString("txtGenericDirectionOutgoing");
                            }
                        }
                    }
                    else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatusImage"].Index)
                    {
                        if (dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["ActionStatus"].Value != null)
                        {
                            // Action status values other than Unattended and Attended leave the
                            // tooltip unchanged.
                            if ((ActionStatus)dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["ActionStatus"].Value == ActionStatus.Unattended)
                            {
                                dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["ActionStatusImage"].ToolTipText = m_resourceManager.GetString("txtGenericAlertActionStatusUnattended");
                            }
                            else if ((ActionStatus)dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["ActionStatus"].Value == ActionStatus.Attended)
                            {
                                dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["ActionStatusImage"].ToolTipText = m_resourceManager.GetString("txtGenericAlertActionStatusAttended");
                            }
                        }
                    }
                    else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTimeStamp"].Index && dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallTimeStamp"].Value != null)
                    {
                        string value = dataGridViewNonMonitoredActiveGroupCalls.Rows[e.RowIndex].Cells["CallTimeStamp"].Value.ToString();
                        DateTime result;
                        // TryParse leaves DateTime.MinValue on failure, so the year test below
                        // skips text that does not parse.
                        DateTime.TryParse(value, out result);
                        // Text without an offset parses with Kind Unspecified, which ToLocalTime
                        // treats as UTC: 10:00 shows as 12:00 on a UTC+2 machine, then the column
                        // format is applied.
                        if (result.Year != DateTime.MinValue.Year)
                            e.Value = result.ToLocalTime();
                    }
                }

            }
            catch (Exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Error, "NON MONITOR GROUPS (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        private void dataGridViewNonMonitoredActiveGroupCalls_DragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Maps the clicked header to the data column used in the sort clause, image columns to
        /// their hidden sources: DirectionImage to IsIncoming, ActionStatusImage to ActionStatus,
        /// CallTypeImage to CallType. Direction is one shared toggle, so from CallTimeStamp DESC,
        /// clicking GroupName gives GroupName ASC and then clicking CallTimeStamp gives
        /// CallTimeStamp DESC.
        /// </summary>
        private void dataGridViewNonMonitoredActiveGroupCalls_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["DirectionImage"].Index)
            {
                m_strSortColumnName = "IsIncoming";
                SortOrder();
            }
            else if (e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["ActionStatusImage"].Index)
            {
                m_strSortColumnName = "ActionStatus";
                SortOrder();
            }
            else if (e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTimeStamp"].Index)
            {
                m_strSortColumnName = "CallTimeStamp";
                SortOrder();
            }
            else if (e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["GroupName"].Index)
            {
                m_strSortColumnName = "GroupName";
                SortOrder();
            }
            else if (e.ColumnIndex == dataGridViewNonMonitoredActiveGroupCalls.Columns["CallTypeImage"].Index)
            {
                m_strSortColumnName = "CallType";
                SortOrder();
            }
            // Refresh runs for every header, including unmapped ones, and makes visible cells be
            // fetched again with the current clause.
            dataGridViewNonMonitoredActiveGroupCalls.Refresh();
        }
        /// <summary>
        /// Flips between "ASC" and "DESC"; any value other than "ASC" becomes "ASC".
        /// </summary>
        void SortOrder()
        {
            if (m_strSortOrder == "ASC")
            {
                m_strSortOrder = "DESC";
            }
            else
            {
                m_strSortOrder = "ASC";
            }
        }
        #region Virtual Mode Callbacks
        /// <summary>
        /// Fetches one cell from the database by row index, grid column index and current sort
        /// clause, e.g. row 0, column 7 with the defaults asks for (0, 7, "CallTimeStamp DESC"),
        /// column 7 being CallTimeStamp.
        /// </summary>
        private void dataGridViewNonMonitoredActiveGroupCalls_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Rows at or beyond the stored count and negative column indices get no value and stay
            // empty.
            if ((e.RowIndex < m_nTotalRecords) && (e.ColumnIndex >= 0))
            {
                object data = m_tModuleLoader.GetDBInterface().CallNotificationDataReteriver(e.RowIndex, e.ColumnIndex, m_strSortColumnName + " " + m_strSortOrder);
                // An empty image cell stays null: Mono's image cells cannot format DBNull.
                if (data != null && data != DBNull.Value)
                {
                    e.Value = data;
                }
            }
        }
        #endregion


        /// <summary>
        /// Applies the generic font to the grid and to its context menu.
        /// </summary>
        public void ApplyFontSettings(Font tHeaderFont, Font tGenericFontFamily)
        {
            dataGridViewNonMonitoredActiveGroupCalls.Font = tGenericFontFamily;
            contextMenuStripNonMonitoredGroup.Font = tGenericFontFamily;
        }

        /// <summary>
        /// Disposing the designer container also disposes the context menu, which was created with
        /// it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the read-only, single-selection, full-row grid with no row headers and no
        /// user-added, deleted or resized rows, plus the one-item Join menu, and wires the grid,
        /// menu and form events handled above. Columns are not created here but in PrepareDataGrid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.dataGridViewNonMonitoredActiveGroupCalls = new DataGridView();
            this.contextMenuStripNonMonitoredGroup = new ContextMenuStrip(this.components);
            this.joinToolStripMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)(this.dataGridViewNonMonitoredActiveGroupCalls)).BeginInit();
            this.contextMenuStripNonMonitoredGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewNonMonitoredActiveGroupCalls
            // 
            this.dataGridViewNonMonitoredActiveGroupCalls.AllowUserToAddRows = false;
            this.dataGridViewNonMonitoredActiveGroupCalls.AllowUserToDeleteRows = false;
            this.dataGridViewNonMonitoredActiveGroupCalls.AllowUserToResizeRows = false;
            this.dataGridViewNonMonitoredActiveGroupCalls.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewNonMonitoredActiveGroupCalls.Dock = DockStyle.Fill;
            this.dataGridViewNonMonitoredActiveGroupCalls.Location = new Point(0, 0);
            this.dataGridViewNonMonitoredActiveGroupCalls.MultiSelect = false;
            this.dataGridViewNonMonitoredActiveGroupCalls.Name = "dataGridViewNonMonitoredActiveGroupCalls";
            this.dataGridViewNonMonitoredActiveGroupCalls.ReadOnly = true;
            this.dataGridViewNonMonitoredActiveGroupCalls.RowHeadersVisible = false;
            this.dataGridViewNonMonitoredActiveGroupCalls.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewNonMonitoredActiveGroupCalls.Size = new Size(345, 143);
            this.dataGridViewNonMonitoredActiveGroupCalls.TabIndex = 0;
            this.dataGridViewNonMonitoredActiveGroupCalls.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridViewNonMonitoredActiveGroupCalls_CellFormatting);
            this.dataGridViewNonMonitoredActiveGroupCalls.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dataGridViewNonMonitoredActiveGroupCalls_CellMouseDown);
            this.dataGridViewNonMonitoredActiveGroupCalls.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dataGridViewNonMonitoredActiveGroupCalls_CellValueNeeded);
            this.dataGridViewNonMonitoredActiveGroupCalls.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dataGridViewNonMonitoredActiveGroupCalls_ColumnHeaderMouseClick);
            this.dataGridViewNonMonitoredActiveGroupCalls.DragDrop += new DragEventHandler(this.dataGridViewNonMonitoredActiveGroupCalls_DragDrop);
            // 
            // contextMenuStripNonMonitoredGroup
            // 
            this.contextMenuStripNonMonitoredGroup.Items.AddRange(new ToolStripItem[] {
            this.joinToolStripMenuItem});
            this.contextMenuStripNonMonitoredGroup.Name = "contextMenuStripNonMonitoredGroup";
            this.contextMenuStripNonMonitoredGroup.Size = new Size(96, 26);
            // 
            // joinToolStripMenuItem
            // 
            this.joinToolStripMenuItem.Name = "joinToolStripMenuItem";
            this.joinToolStripMenuItem.Size = new Size(95, 22);
            this.joinToolStripMenuItem.Text = "Join";
            this.joinToolStripMenuItem.Click += new EventHandler(this.joinToolStripMenuItem_Click);
            // 
            // frmNonMonitoredActiveGroupCalls
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(345, 143);
            this.Controls.Add(this.dataGridViewNonMonitoredActiveGroupCalls);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmNonMonitoredActiveGroupCalls";
            this.FormClosing += new FormClosingEventHandler(this.frmNonMonitoredActiveGroupCalls_FormClosing);
            this.Load += new EventHandler(this.frmNonMonitoredActiveGroupCalls_Load);
            ((ISupportInitialize)(this.dataGridViewNonMonitoredActiveGroupCalls)).EndInit();
            this.contextMenuStripNonMonitoredGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
