/*
 * Hosts a docked window with a grid of sixteen monitored-group tiles and a TGSC mode toggle.
 * setResourceManager must run first: it stores the resource manager, module loader and UI
 * interface, builds the tiles once and initializes GroupInfoMngr, and every other method logs
 * through that UI interface. Incoming actions go through PerformMonitorGroupAction, which runs a
 * pre-task, hands the action to the tile whose ControlIndex equals the event's position, runs a
 * post-task and refreshes the non-monitored view. Camping state is read from the database, and the
 * camped tile's LED moves between camp-hold and camped as calls connect and end, but only while
 * the TGS feature is off. The mode button sends an engine request and blocks repeat clicks until
 * TGSModeChange applies the result.
 */
using DravaVel;
using ModuleLoader;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using WeifenLuo.WinFormsUI.Docking;
using Dispatcher.Exception;
using System.Windows.Forms;

namespace DispatcherUI
{
    public partial class TGSGroup : DockContent
    {
        /// <summary>
        /// Columns per grid row. The row count is derived from it, but SetTableColumnLayoutSize
        /// always adds four 25% column styles, so the two have to change together.
        /// </summary>
        private int MAX_MONITORGROUPS_PERROW = 4;

        /// <summary>
        /// Supplies every label text, toast text and mode image used here. It is null until
        /// setResourceManager runs.
        /// </summary>
        private ResourceManager m_oResourceManager;
        /// <summary>
        /// Gives access to the database interface for camped-group lookups, group counts and
        /// monitored-list updates.
        /// </summary>
        private IModuleLoader _moduleLoader;
        /// <summary>
        /// Used for logging, audit messages, toasts, engine commands and the TGS feature and mode
        /// flags. It is assigned only in setResourceManager, so each ENTER/EXIT log line in this
        /// class depends on that call having been made.
        /// </summary>
        private IUIInterface _uiInterface;
        /// <summary>
        /// Number of tiles to build. It stays 0 until setResourceManager sets it to 16, just before
        /// the tiles are created.
        /// </summary>
        private int _maxMonitorGroups;
        /// <summary>
        /// One tile per grid cell, added in ControlIndex order 1 to 16. Lookups match a database
        /// PositionIndex against ControlIndex with SingleOrDefault, so each index must occur at
        /// most once.
        /// </summary>
        private List<MonitorGroupControl> _monitoredGroupControlList = new List<MonitorGroupControl>();
        /// <summary>
        /// Guards the mode button. btnTGSMode_Click sets it to in-progress after sending a request.
        /// TGSModeChange, or an exception during the click, sets it back to completed.
        /// </summary>
        private TGSCModeChangeState tGSCModeChangeState;
        public TGSGroup()
        {
            InitializeComponent();
            // Centres the mode image on the small 33-pixel-wide button.
            this.btnTGSMode.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // Double buffering reduces flicker while the sixteen tiles repaint.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Despite its name, this method also wires the module loader and UI interface, builds the
        /// tile grid and initializes GroupInfoMngr. It always returns 0, including after an
        /// exception, which is only shown through ExceptionManager.
        /// </summary>
        public int setResourceManager(ref ResourceManager resourceManager, ref IModuleLoader moduleInterface, IUIInterface uiInterface)
        {
            try
            {
                            m_oResourceManager = resourceManager;
                            _moduleLoader = moduleInterface;
                            _uiInterface = uiInterface;


                            // With four per row, this gives a 4 x 4 grid.
                            _maxMonitorGroups = 16;

                            // Tiles are built only on the first call. Later calls replace the
                            // stored references and re-initialize GroupInfoMngr without adding
                            // duplicate tiles.
                            if (_monitoredGroupControlList.Count == 0)
                                AddMonitorGroupControls();

                            this.Text = m_oResourceManager.GetString("frmMonitoredGroupsName");
                            this.AccessibleName = m_oResourceManager.GetString("frmMonitoredGroupsName");
                            // By the designer's add order (control holder first, mode panel
                            // second), the second control added is the mode panel pnlTGSSetMode.
                            this.Controls[1].AccessibleName = m_oResourceManager.GetString("frmMonitoredGroupsName");
                            this.IsAccessible = true;

                            // initialize the observers and setup the initial values

                            GroupInfoMngr.Instance.Initialize(resourceManager, moduleInterface);
                        }
                        catch (Exception oException)
                        {
                            // The exception is displayed and not rethrown, so the caller still
                            // receives 0.
                            Dispatcher.Exception.ExceptionManager.Instance.Display(oException.Message, oException, FormDisplayType.Exception);
                        }

            return 0;
        }

        /// <summary>
        /// Builds the tile grid: a table with MAX_MONITORGROUPS_PERROW columns, one
        /// MonitorGroupControl per index from 1 to _maxMonitorGroups, each registered for
        /// camp-status changes. It ends by applying the current TGS mode to the header and to every
        /// tile.
        /// </summary>
        private void AddMonitorGroupControls()
        {
            // Each method here brackets its work with ENTER and EXIT log lines that include the
            // type and method name.
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
            {
                // To divide the panel equally with available max monitored groups
                tableLayoutPanel.ColumnCount = MAX_MONITORGROUPS_PERROW;
                // The division is done in int arithmetic before the decimal cast, so Math.Ceiling
                // receives an already whole number: 16 / 4 gives 4 rows.
                tableLayoutPanel.RowCount = (int)Math.Ceiling((decimal)(_maxMonitorGroups / MAX_MONITORGROUPS_PERROW));
            }
            tableLayoutPanel.AutoSize = true;

            SetTableColumnLayoutSize(tableLayoutPanel);

            this.CreateGraphics();
            // Each row style in the collection is fixed at 20 pixels high instead of sizing with
            // its content.
            foreach (RowStyle style in tableLayoutPanel.RowStyles)
            {
                style.SizeType = SizeType.Absolute;

                style.Height = 20f;
            }
            tableLayoutPanel.Dock = DockStyle.Top;


            // Indexes start at 1 because tiles are matched against database PositionIndex values.
            // A position of 0 or above 16 finds no tile.
            for (int i = 1; i <= _maxMonitorGroups; ++i)
            {
                MonitoredGroupControlInput controlInput = new MonitoredGroupControlInput
                {
                    ControlIndex = i,
                    ModuleLoader = _moduleLoader,
                    UiInterface = _uiInterface,
                    Resources = m_oResourceManager

                };

                MonitorGroupControl monitorGroupControl = new MonitorGroupControl(controlInput);

                _monitoredGroupControlList.Add(monitorGroupControl);

                tableLayoutPanel.Controls.Add(monitorGroupControl);

                // Any tile's camp-status change runs control_CampStatusChange, which clears the
                // camp recorded in the database and on the previously camped tile.
                monitorGroupControl.RegisterForEvents(control_CampStatusChange);
            }

            pnlTGSControlHolder.Controls.Add(tableLayoutPanel);
            pnlTGSControlHolder.AutoScroll = true;
            // Needs the tile list filled first, because TGSModeChange notifies each tile in it. It
            // also resets the mode-change state to completed.
            TGSModeChange(_uiInterface.IsTGSModeEnabled);

            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }        

        /// <summary>
        /// When a tile reports a camp change, this clears the current camp. It reads the camped
        /// group, writes it back with IsCamped false, audits the change and calls DisableCamping on
        /// the matching tile. A fetch result other than 0 means there is no camped group, and
        /// nothing happens.
        /// </summary>
        private void control_CampStatusChange(Object sender, EventArgs e)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CDBMonitorGroupMessage campedGroup = new CDBMonitorGroupMessage();

            if (_moduleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref campedGroup) == 0)
            {
                //Update the DB to reset the current camped info
                campedGroup.IsCamped = false;
                // The database is updated before the tile, so the stored flag is already false
                // when the tile's camping is disabled.
                _moduleLoader.GetDBInterface().UpdateMonitoredList( ref campedGroup);
                _uiInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", campedGroup.PositionIndex, " Status::" + campedGroup.IsCamped.ToString());

                //Deactivate the existing image set for camping
                MonitorGroupControl _controlToUpdate = _monitoredGroupControlList.Where(obj => obj.ControlIndex.Equals(campedGroup.PositionIndex)).SingleOrDefault();

                if (_controlToUpdate != null)
                {
                    _controlToUpdate.DisableCamping();
                }
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void SetTableColumnLayoutSize(TableLayoutPanel MonitorGroupControlHolder)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            MonitorGroupControlHolder.CellBorderStyle = TableLayoutPanelCellBorderStyle.InsetDouble;
            MonitorGroupControlHolder.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            MonitorGroupControlHolder.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            MonitorGroupControlHolder.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            MonitorGroupControlHolder.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Order matters here. The pre-task changes camping or clears groups before the target tile
        /// acts, and the post-task reacts afterwards. The pre-task also sees the event before any
        /// TGS position lookup is applied.
        /// </summary>
        public void PerformMonitorGroupAction(MonitorGroupActions action, CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            PerformPreTask(action, details);
            // Outgoing calls name their group only; the tile is the one that monitors it.
            if (details is TGSCallEvent) details.m_nPositionIndex = _moduleLoader.GetDBInterface().IsGroupMonitored(((TGSCallEvent)details).m_strGroupID);

            // SingleOrDefault returns null when no tile has this index, for example position 0.
            // The action is then skipped for tiles, but the post-task and the view refresh still
            // run.
            MonitorGroupControl _controlToUpdate = _monitoredGroupControlList.Where(obj => obj.ControlIndex.Equals(details.m_nPositionIndex)).SingleOrDefault();

            if (_controlToUpdate != null)
            {
                _controlToUpdate.PerformAction(action, details);
            }

            // Runs even when no tile matched, so a disconnect still restores the camped LED.
            PerformPostTask(action,details);
            // Refreshes the non-monitored view after every action, whatever its type.
            _uiInterface.UpdateNonMonitorView();
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Only ACTIVATE_CALL_DISCONNECT does any work after the tile has acted. Every other listed
        /// action only logs its name.
        /// </summary>
        private void PerformPostTask(MonitorGroupActions action, CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, "Action received: " + action.ToString());
            switch (action)
            {
                case MonitorGroupActions.ACTIVATE_CALL_DISCONNECT:
                    HandleCallDisconnect(details);
                    break;
                case MonitorGroupActions.LED_STATUS_CHANGE:
                    break;
                case MonitorGroupActions.ACTIVATE_CALL_CONNECT:
                    break;
                case MonitorGroupActions.ADD_MONITORGROUP:
                    break;
                case MonitorGroupActions.REMOVE_MONITORGROUP:
                    break;
                case MonitorGroupActions.UPDATE_MONITORGROUP:
                    break;
                case MonitorGroupActions.LOAD_MONITOREDGROUPS:
                    break;
                case MonitorGroupActions.TGSC_GROUPS_COUNT:
                    break;
                case MonitorGroupActions.REMOVE_INVALID_GROUPS:
                    break;
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        


        

        /// <summary>
        /// Work that must happen before the target tile sees the action. A call connect puts an
        /// existing camp on hold (only while the TGS feature is off), REMOVE_INVALID_GROUPS is
        /// broadcast to all tiles, and DISCONTINUE_CAMPINGS puts the camped tile on hold.
        /// </summary>
        private void PerformPreTask(MonitorGroupActions action, CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, "Action received: " + action.ToString());
            switch (action)
            {
                case MonitorGroupActions.ACTIVATE_CALL_CONNECT:
                    if (!(_uiInterface.IsTGSFeatureEnabled)) //Handle Group activate if not in TGSC
                    {
                        HandleCallConnect(details);
                    }
                    break;
                case MonitorGroupActions.REMOVE_INVALID_GROUPS:
                    // Every tile receives this with null details. The tile at the event's
                    // position, if any, then also receives it from PerformMonitorGroupAction, this
                    // time with details.
                    HandleInvalidGroupsRemoval(details);
                    break;
                case MonitorGroupActions.DISCONTINUE_CAMPINGS:
                    DisbaleCampingOnAnotherCallInprogress(details);
                    break;
                case MonitorGroupActions.LED_STATUS_CHANGE:
                    break;
            }

            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// When a call ends and the TGS feature is off, the tile of the group still camped in the
        /// database returns to the camped LED. For example, if a call on tile 3 ends while tile 5
        /// is camped, tile 5 goes from camp-hold back to camped.
        /// </summary>
        private void HandleCallDisconnect(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (!_uiInterface.IsTGSFeatureEnabled)  // in case of TGSC, no group should camp automatically
            {
                CDBMonitorGroupMessage campedGroup = new CDBMonitorGroupMessage();
                // check if the ended call was camped in nature from the monitor group
                if (_moduleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref campedGroup) == 0)   // to find out which group was in camp state previously
                {
                    _uiInterface.postLoggertNotification(eLogMesssageType.INFO, "Call Ended During Camped Monitor Group::" + campedGroup.GroupDisplayName + " Position::" + campedGroup.PositionIndex);
                    // there was an earlier camp request happened
                    // reset the camp Hold status from the UI

                    MonitorGroupControl _controlToUpdate = _monitoredGroupControlList.Where(obj => obj.ControlIndex.Equals(campedGroup.PositionIndex)).SingleOrDefault();

                    if (_controlToUpdate != null)
                    {
                        _controlToUpdate.UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus.LedCamped);
                    }
                }
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Forwards REMOVE_INVALID_GROUPS to every tile with null details, so each tile decides on
        /// its own whether its group is invalid.
        /// </summary>
        private void HandleInvalidGroupsRemoval(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            foreach (MonitorGroupControl control in _monitoredGroupControlList)
            {
                control.PerformAction(MonitorGroupActions.REMOVE_INVALID_GROUPS, null);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Decides whether a new call puts the current camp on hold. A call from a monitored
        /// position (above 0) does so only if that group is not itself camped. A call from position
        /// 0 or below always does. Any exception is logged as an error and not rethrown.
        /// </summary>
        private void HandleCallConnect(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                //in case of new call
                if (details.m_nPositionIndex > 0)
                {
                    CDBMonitorGroupMessage _currentMonitorGroup = new CDBMonitorGroupMessage();
                    // A return value of 0 means the group at this position was found and
                    // _currentMonitorGroup was filled. For any other value, nothing changes.
                    if (_moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(details.m_nPositionIndex, ref _currentMonitorGroup) == 0)
                    {
                        // Example: if tile 5 is camped, a call on tile 2 puts tile 5 on hold,
                        // while a call on tile 5 leaves it as it is.
                        if (!_currentMonitorGroup.IsCamped)
                        {
                            DisbaleCampingOnAnotherCallInprogress(details);
                        }
                    }

                }
                else
                {
                    DisbaleCampingOnAnotherCallInprogress(details);
                }
            }
            catch (System.Exception error)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR, " " + error.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Switches the camped tile's LED to camp-hold and audits it. The database flag is not
        /// changed here, so the audit records IsCamped as it was read. The audit is written even
        /// when no tile has that position.
        /// </summary>
        private void DisbaleCampingOnAnotherCallInprogress(CUIEvent details)
        {
             _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (!_uiInterface.IsTGSFeatureEnabled)  // in case of TGSC, no group should camp automatically
            {
                CDBMonitorGroupMessage campedGroup = new CDBMonitorGroupMessage();
                if (_moduleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref campedGroup) == 0)   // to find out which group was in camp state previously
                {
                    //Deactivate the existing image set for camping
                    MonitorGroupControl _controlToUpdate = _monitoredGroupControlList.Where(obj => obj.ControlIndex.Equals(campedGroup.PositionIndex)).SingleOrDefault();

                    if (_controlToUpdate != null)
                    {
                        _controlToUpdate.UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus.LedCampHold);
                    }

                    _uiInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", campedGroup.PositionIndex, " Status::" + campedGroup.IsCamped.ToString());
                }
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Every close request is cancelled, so this window and its tiles stay in place while the
        /// application runs.
        /// </summary>
        private void TGSGroup_FormClosing(Object sender, FormClosingEventArgs e)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                e.Cancel = true;
            }
            catch (Exception oException)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR, oException.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Asks the engine to flip the TGSC mode. A click while a request is pending only shows a
        /// warning toast. Turning the mode on is refused with an error toast when the database
        /// holds no TGSC groups. Otherwise the request is sent and the state is set to in-progress
        /// until TGSModeChange applies the reply.
        /// </summary>
        private void btnTGSMode_Click(object sender, EventArgs e)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (tGSCModeChangeState == (TGSCModeChangeState.TGSCModeChangingInProgress))
                {
                    _uiInterface.postLoggertNotification(eLogMesssageType.WARNING, "Current TGSC mode change is inprogress. User trying to change.");
                    _uiInterface.ShowTaskBar(m_oResourceManager.GetString("txtTgscNotificationHeader"), m_oResourceManager.GetString("txtToastTGSCModeChangeInprogress"), NotificationStatus.NOTIFICATION_WARNING);
                    return;
                }
                
                // Only turning the mode on needs groups. Turning it off is allowed whatever the
                // count.
                if (!_uiInterface.IsTGSModeEnabled && ( _moduleLoader.GetDBInterface().GetTGScGroupCount() <= 0 ))
                {
                    _uiInterface.ShowTaskBar(m_oResourceManager.GetString("txtTgscNotificationHeader"), m_oResourceManager.GetString("txtTgscCannotTurnOnMode"), NotificationStatus.NOTIFICATION_ERROR);
                    btnTGSMode.Enabled = true;
                    return;
                }

                // The value sent is the requested state, the opposite of the current one. If the
                // mode is on, 0 is sent to turn it off. If it is off, 1 is sent.
                int modeStatus = (_uiInterface.IsTGSModeEnabled) ? 0 /*off*/: 1;  //current, will be expecting new
                _uiInterface.postLoggertNotification(eLogMesssageType.INFO, string.Format("UI sending Request to change TGSC Mode Status. ModeStatus : {0}", modeStatus.ToString()));
                _uiInterface.postEngineNotification(Command.CMD_TGSC_MODE_CHANGE, modeStatus.ToString());
                
                // Set only after the command has been posted, so a failed post leaves the state
                // unchanged before the catch block resets it.
                tGSCModeChangeState = TGSCModeChangeState.TGSCModeChangingInProgress;
            }
            catch (Exception ex)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Exception);

                // Reset so that a failed request does not lock the button in the in-progress
                // state.
                tGSCModeChangeState = TGSCModeChangeState.TGSCModeChangingCompleted;
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Applies a TGSC mode to the header label and button image from resources, clears the
        /// in-progress state and tells each tile the mode changed. The resource manager must be set
        /// first.
        /// </summary>
        public void TGSModeChange(bool isEnabled)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (isEnabled)
            {
                lblTgsMode.Text = m_oResourceManager.GetString("txtTGScModeOn");
                btnTGSMode.Image = (Image)m_oResourceManager.GetObject("imgEnableTGSMode");
            }
            else
            {
                lblTgsMode.Text = m_oResourceManager.GetString("txtTGScModeOff");
                btnTGSMode.Image = (Image)m_oResourceManager.GetObject("imgDisableTGSMode");
            }

            tGSCModeChangeState = TGSCModeChangeState.TGSCModeChangingCompleted;

            foreach (MonitorGroupControl control in _monitoredGroupControlList)
            {
                control.TGSModeChanged();
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Lets accessibility clients pick up the new button image and state.
            btnTGSMode.OnAccessibilityChange();
        }

        /// <summary>
        /// Passes the header and body fonts on to every tile. The window's own header label is not
        /// changed.
        /// </summary>
        internal void ApplyFontSettings(Font tHeaderFont, Font tGenericFontFamily)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            foreach (var control in _monitoredGroupControlList)
            {
                control.ChangeFont(tHeaderFont, tGenericFontFamily);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Shows and enables the mode panel only when the TGS feature is on; the designer hides it
        /// by default. Each tile is then told to retrieve its monitored group from the stored list.
        /// </summary>
        internal void PopulateAllMonitorGroups()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            pnlTGSSetMode.Enabled = _uiInterface.IsTGSFeatureEnabled;
            pnlTGSSetMode.Visible = _uiInterface.IsTGSFeatureEnabled;
            foreach (var monitorGroupControl in _monitoredGroupControlList)
            {
                monitorGroupControl.PerformAction(MonitorGroupActions.RETRIEVE_MONITORLIST, null);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        private void btnTGSMode_Paint(Object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Delete Group from Monitored List, if exists
        /// </summary>
        internal void DeleteTGScList(CUIEvent cUIEvent)
        {
            // Every tile receives the same event as DELETE_MONITORGROUP, and each tile decides
            // whether the group is its own.
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            foreach (MonitorGroupControl control in _monitoredGroupControlList)
            {
                // Priority is reset before each tile because the same event object goes to all of
                // them, so a change one tile makes is cleared before the next tile receives it.
                cUIEvent.Priority = 0;
                control.PerformAction(MonitorGroupActions.DELETE_MONITORGROUP, cUIEvent);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
