/*
 * Shows alerts in a docked pane whose grid runs in virtual mode: the grid holds no row data, and
 * each cell value is fetched on demand from the database interface by row index, column index, the
 * current sort column and order, and the alert filter. The caller must supply the resource
 * manager, module loader and UI interface through setResourceManager before the form loads, then
 * call SetUpAlertsDataGrid to build the columns and set the row count; UpdateAlerts later re-reads
 * the filter and the count and repaints. Selection is kept as a list of alert IDs, rebuilt on each
 * selection change and re-applied to rows while cells are formatted, so the highlight follows the
 * alert rather than the row position after a refresh or sort. A right-click stores the chosen peer
 * and opens a context menu whose Locate, Call, IPA, Parked and Completed items start locate
 * requests, calls or IPA messages, or write a new action status for every selected alert and
 * refresh the grid.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ModuleLoader;
using System.Resources;
using DravaVel;
using WeifenLuo.WinFormsUI.Docking;
using Dispatcher.Exception;
using System.Collections.Generic;
using DBLayerDLL;

namespace DispatcherUI
{
	/// <summary>
	/// Dockable alerts pane. The grid's row count comes from a database count, and each cell's
	/// value is pulled through CellValueNeeded, so the grid never holds a copy of the alert table.
	/// </summary>
	public class frmAlerts : DockContent
	{
		/// <summary>
		/// Supplied by setResourceManager and read by LoadResources, SetupAlertsUI and the column
		/// setup, so it must be set before the Load event fires.
		/// </summary>
		private ResourceManager m_resourceManager;
		private Image m_imgIPA;
		private Image m_imgStatusUnattended;
		private Image m_imgAttended;
		private Image m_imgParked;
		private Image m_imgExpiring;
		private Image m_imgExpired;
		/// <summary>
		/// Never placed on the form; its Enabled flag only acts as a switch read by
		/// frmAlerts_FormClosing. Load sets it to false, which cancels every close request until
		/// something enables it again.
		/// </summary>
		private Button m_btnFormCloseDisable;
		/// <summary>
		/// Static, so it is shared by every instance and replaced on each Load. The slot order is
		/// fixed as IPA, unattended, parked, attended, expiring, expired.
		/// </summary>
		public static Image [ ] m_ImageColumnActionStatus;
		/// <summary>
		/// Default used until setResourceManager overwrites it with the DATEFORMAT parameter. The
		/// grid's time column combines it with m_strTimeFormat as date + " " + time, which with
		/// both defaults gives "dd:MM:yyyy  hh:mm:ss tt", two spaces because the time part starts
		/// with one.
		/// </summary>
		private string m_strDateFormat = "dd:MM:yyyy";
		private string m_strTimeFormat = " hh:mm:ss tt";
		/// <summary>
		/// Peer MDN of the single alert picked by the last right-click, with trailing whitespace
		/// removed; Locate, Call and IPA all read it instead of reading the grid again, and group
		/// alert types store a group ID here.
		/// </summary>
		private string m_strLocateUser;
		private string m_strLocateUserName;
		private IUIInterface m_tUIInterface;
		long m_nAlertId;
		private IModuleLoader m_tModuleLoader; 

		public int  m_nTotalRecords;
		int m_nCurrentRow ;

		/// <summary>
		/// While false, CellValueNeeded leaves requested cells empty. UpdateAlerts and
		/// SetUpAlertsDataGrid clear it while RowCount changes and set it again in a finally block,
		/// so an exception cannot leave the grid unable to fetch values.
		/// </summary>
		bool _isAlertsCellvalueneededEnabled;

		/// <summary>
		/// IDs of the selected alerts, not row indices. In virtual mode the alert at a given row
		/// index changes after a sort, filter or count change, so the IDs are what status updates
		/// act on and what CellFormatting uses to select rows again.
		/// </summary>
		List<long> m_nSelectedAlertsIDsList;
		/// <summary>
		/// Set by UpdateAlerts to show whether the new database count differed from the grid's row
		/// count before the update.
		/// </summary>
		bool _isRecordsCountSame;
		/// <summary>
		/// Filter read from the ALERTFILTERTYPE parameter and passed unchanged to both the count
		/// query and each cell query, so both work over the same set of alerts.
		/// </summary>
		DisplayAlertType alertType; 
		/// <summary>
		/// Sort state passed to the data retriever with every cell request. It starts as the
		/// timestamp column in descending order, which matches the glyph PrepareAlertsGrid puts on
		/// that column.
		/// </summary>
		string m_strSortColumnName = "AlertTimeStampFormat";  
		string m_strSortOrder = "DESC";
		/// <summary>
		/// Cached in setResourceManager and used by CellValueNeeded; other methods ask the module
		/// loader for the interface each time.
		/// </summary>
		IDBlayerInterafce _dbInterface;
		private bool toggleCellformatting = true;

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.DataGridView dataGridViewAlerts;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripIPA;

		public frmAlerts()
		{
			try
			{
                
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
                // Cell fetching is on by default; SetUpAlertsDataGrid turns it off only while it
                // builds the columns and sets the row count.
                _isAlertsCellvalueneededEnabled = true;
				m_btnFormCloseDisable = new Button();

				this.m_nTotalRecords = 0;
				this._isRecordsCountSame = true;
				
				// Starts empty so that CellFormatting skips its selection pass until a selection
				// is made.
				this.m_nSelectedAlertsIDsList = new List<long>();
                this.Leave += new EventHandler(frmAlerts_Leave);
                this.Enter += new EventHandler(frmAlerts_Enter);
                this.ActiveControl = null;
			}
			catch (Exception exp)
			{
				ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.MODELESS_WINDOW);
			}

		}

        /// <summary>
        /// Clears the active child control whenever the pane gains focus; frmAlerts_Leave does the
        /// same when the pane loses it.
        /// </summary>
        private void frmAlerts_Enter(object sender, EventArgs e)
        {
            this.ActiveControl = null;
        }

        private void frmAlerts_Leave(object sender, EventArgs e)
        {
            this.ActiveControl = null;
        }

		/// <summary>
		/// Disabling the close switch first means the pane refuses to close from then on. The
		/// images must be loaded before they fill the status array, and SetupAlertsUI relies on the
		/// resource manager that setResourceManager supplied.
		/// </summary>
		private void frmAlerts_Load(object sender, System.EventArgs e)
		{
			this.m_btnFormCloseDisable.Enabled = false;

			LoadResources();
            // Replaces the shared static array on every Load, so the last instance to load decides
            // which images it holds.
            m_ImageColumnActionStatus = new Image[6];
		    m_ImageColumnActionStatus[0] = this.m_imgIPA;
			m_ImageColumnActionStatus[1] = this.m_imgStatusUnattended;
			m_ImageColumnActionStatus[2] = this.m_imgParked;
			m_ImageColumnActionStatus[3] = this.m_imgAttended;
			m_ImageColumnActionStatus[4] = this.m_imgExpiring;
			m_ImageColumnActionStatus[5] = this.m_imgExpired;

			SetupAlertsUI();
			
		}
		/// <summary>
		/// Reads the six status images from the resource manager into fields. The return value is
		/// always 0.
		/// </summary>
		private int LoadResources()
		{
			this.m_imgIPA = ((Image)(m_resourceManager.GetObject("IPA")));
			this.m_imgStatusUnattended = ((Image)(m_resourceManager.GetObject("Unattended")));
			this.m_imgAttended = ((Image)(m_resourceManager.GetObject("attended")));
			this.m_imgParked = ((Image)(m_resourceManager.GetObject("parked")));

			this.m_imgExpiring = ((Image)(m_resourceManager.GetObject("Expiring")));
			this.m_imgExpired = ((Image)(m_resourceManager.GetObject("Expired")));
						
			return 0;			
		}

		/// <summary>
		/// Sets the pane caption, hooks the formatting and tooltip handlers, and builds the context
		/// menu. The order of the Items.Add calls fixes the indices other methods rely on: 0
		/// Locate, 1 Call, 2 IPA, 3 Parked, 4 Completed.
		/// </summary>
		private int SetupAlertsUI()
		{
			this.Text						= m_resourceManager.GetString("txtMainUIfrmAlertsHeader");
			// The grid is the only control added in InitializeComponent, so index 0 is the grid
			// and gets the pane's caption as its accessible name.
			Controls[0].AccessibleName      = m_resourceManager.GetString("txtMainUIfrmAlertsHeader");
            dataGridViewAlerts.CellFormatting += new DataGridViewCellFormattingEventHandler(dataGridViewAlerts_CellFormatting);
            dataGridViewAlerts.CellMouseEnter += new DataGridViewCellEventHandler(dataGridViewAlerts_CellMouseEnter);

			EventHandler handlerLocate = new EventHandler(this.HandleContextMenuLocateClick);
			EventHandler handlerCall = new EventHandler(this.HandleContextMenuCallClick);
			EventHandler handlerIPA = new EventHandler(this.HandleContextMenuIPAClick);
			EventHandler handlerCompleted = new EventHandler(this.HandleContextMenuCompletedClick);
			EventHandler handlerParked = new EventHandler(this.HandleContextMenuParkedClick);

			// AlertsContextMenuDispalyItems hides indices 0 to 2 for multi-selection and the
			// right-click handler toggles index 0, so adding or reordering items here changes
			// which ones those methods act on.
			this.contextMenuStripIPA.Items.Add(m_resourceManager.GetString("txtGenericLocate"), ((Image)(m_resourceManager.GetObject("Locate"))), handlerLocate);
			this.contextMenuStripIPA.Items.Add(m_resourceManager.GetString("txtGenericCall"), ((Image)(m_resourceManager.GetObject("Call"))), handlerCall);
			this.contextMenuStripIPA.Items.Add(m_resourceManager.GetString("txtGenericIPA"), ((Image)(m_resourceManager.GetObject("IPA"))), handlerIPA);
			this.contextMenuStripIPA.Items.Add(m_resourceManager.GetString("txtGenericAlertActionStatusParked"), ((Image)(m_resourceManager.GetObject("parked"))), handlerParked);
			this.contextMenuStripIPA.Items.Add(m_resourceManager.GetString("txtGenericAlertActionStatusCompleted"), ((Image)(m_resourceManager.GetObject("Completed"))), handlerCompleted);

			return 0;
		}

		/// <summary>
		/// Parks every selected alert, not only the one right-clicked, then reloads the count and
		/// repaints the grid. With no selected rows it writes an audit entry and a warning and
		/// changes nothing.
		/// </summary>
		private void HandleContextMenuParkedClick(object sender, EventArgs e)
		{
			try
			{
				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_PARKED_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Parked context menu clicked"));

				// The same three-part selection guard opens every context menu handler.
				if(dataGridViewAlerts != null && dataGridViewAlerts.SelectedRows != null && dataGridViewAlerts.SelectedRows.Count > 0)
				{
					// Writes the status for every ID in m_nSelectedAlertsIDsList; UpdateAlerts
					// then re-reads the count, since a parked alert may fall outside the current
					// filter.
					UpdateActionStatus((int) ActionStatus.ACTION_STATUS_PARKED);
					UpdateAlerts();
				}
				else
				{
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_PARKED_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Parked context menu click error (No rows selected)"));
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_WARNING, "There are no selected rows.");
				}

				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

				
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
				ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
			}
		}
		/// <summary>
		/// Completes every selected alert. Unlike Parked, it then clears the selection and asks the
		/// UI interface to refresh the alert logs.
		/// </summary>
		private void HandleContextMenuCompletedClick(object sender, EventArgs e)
		{
			try
			{
				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " ENTER ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_COMPLETED_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Completed context menu clicked"));

				if(dataGridViewAlerts != null && dataGridViewAlerts.SelectedRows != null && dataGridViewAlerts.SelectedRows.Count > 0)
				{
					// UpdateActionStatus skips its own repaint for this status, so the
					// UpdateAlerts call that follows does the repaint.
					UpdateActionStatus((int) ActionStatus.ACTION_STATUS_COMPLETED);
					UpdateAlerts();
					// Clearing the selection raises SelectionChanged, which empties
					// m_nSelectedAlertsIDsList, so the completed IDs are not applied again by
					// CellFormatting.
					dataGridViewAlerts.ClearSelection();
					m_tUIInterface.RefreshAlertLogs();
				}
				else
				{
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_COMPLETED_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Completed context menu click error (No contacts selected)"));
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_WARNING, "There are no selected rows.");
				}

				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
				ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
			}
		}



		/// <summary>
		/// Sends a locate request for the peer stored by the last right-click. Group missed calls
		/// are checked and located as a group, broadcast group alerts get a message saying they
		/// cannot be located, and every other alert type is checked and located as a single
		/// contact.
		/// </summary>
		private void HandleContextMenuLocateClick(object sender, EventArgs e)
		{
			try
			{
				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_LOCATE_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Locate context menu clicked"));
				
				if(dataGridViewAlerts != null && dataGridViewAlerts.SelectedRows != null && dataGridViewAlerts.SelectedRows.Count > 0)
				{
					// The cell value is unboxed as int, so the AlertType column must deliver an
					// int (or an int-based enum); any other type throws and ends up in the catch
					// below.
					if((int)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value == (int)AlertTypes.ALERT_TYPE_GROUP_MISSED_CALL)
					{
						if(this.m_tUIInterface.ValidateContactsForLocation(null, new List<object>(){m_strLocateUser}, null))
						{
							// Builds a one-element JSON-style array string; for a stored ID of G1
							// the result is ["G1"].
							string strUsersList = "[\"" + this.m_strLocateUser + "\"]";
							this.m_tUIInterface.mapGroupLocate(strUsersList);
						}
					}
                    else if((int)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value == (int)AlertTypes.ALERT_TYPE_BROADCAST_GROUP_MISSED_CALL)                    
                    {
                        MessageBox.Show(this, m_resourceManager.GetString("txtBroadcastGroupsCannotBeLocated"), m_resourceManager.GetString("txtMessageBoxCaptionLocate"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
					else
					{
						// The contact ID goes in the first list here, whereas the group branch
						// passes it in the second.
						if (this.m_tUIInterface.ValidateContactsForLocation(new List<object>() { m_strLocateUser }, null, null))
						{
							string strUsersList = "[\"" + this.m_strLocateUser.TrimEnd() + "\"]";
							this.m_tUIInterface.mapLocateNotification(strUsersList);							
						}
					}


				}
				else
				{
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_LOCATE_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Locate context menu click error (No rows selected)"));
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_WARNING, "There are no selected rows.");
				}		
				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
				ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
			}

		}

		/// <summary>
		/// Returns the name list placed in a group call request: the group's member names while the
		/// group is active, otherwise a list holding only this dispatcher's name.
		/// </summary>
		private ArrayList GetMembers(string groupId)
		{
			// if the group is not active then we should only add the
			// current dispatcher as the group member.
			if(this.m_tModuleLoader.GetDBInterface().IsGroupActive(groupId))
			{
				return this.m_tModuleLoader.GetDBInterface().GetGroupMembersName(groupId);
			}
			else
			{
				return new ArrayList(){this.m_tUIInterface.GetDispatcherName()};
			}
	
		}
		/// <summary>
		/// Places a call to the peer stored by the last right-click. The call type depends on the
		/// alert type: a group call (joining an open session or starting a new one), a broadcast
		/// call after confirmation, or a one-to-one call.
		/// </summary>
		private void HandleContextMenuCallClick(object sender, EventArgs e)
		{
			// These two log lines run before the try block, so an exception they raise is not
			// caught by this handler's catch.
			this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_CALL_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Call context menu clicked"));

			try
			{
				if(dataGridViewAlerts != null && dataGridViewAlerts.SelectedRows != null && dataGridViewAlerts.SelectedRows.Count > 0)
				{
					// Only a group missed call gets the join-or-start choice; an ad hoc group
					// missed call is not matched here and falls through to the one-to-one branch.
					if((int)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value == (int)AlertTypes.ALERT_TYPE_GROUP_MISSED_CALL )
					{

						// also we need to check whether it is an active session. 
						IDBlayerInterafce dbinterface = this.m_tModuleLoader.GetDBInterface();
						// A non-empty session ID means a session is open for the group; the
						// request then carries that ID so the call joins it instead of starting a
						// new one.
						string sessionID = dbinterface.GetActiveSessionID(m_strLocateUser);
 
						if(!string.IsNullOrEmpty(sessionID))
						{
							// join the existing session by default.
							JoinGroupCallReqDetails call = new JoinGroupCallReqDetails();
							call.ID = this.m_strLocateUser;
							call.SourceID = MakeCallSource.MAKE_CALL_SOURCE_ALERTS;
							call.NameList = this.GetMembers(m_strLocateUser);
							call.Name = this.m_strLocateUserName;
							call.SessionID = sessionID;
							
							CallStateManager.Instance.InitiateCall(call);
						}
						else
						{
							// place an adhoc call
							GroupCallReqDetails call = new GroupCallReqDetails();
							call.ID = this.m_strLocateUser;
							call.Name = this.m_strLocateUserName;
							call.SourceID = MakeCallSource.MAKE_CALL_SOURCE_ALERTS;
							call.NameList = this.GetMembers(m_strLocateUser);
							CallStateManager.Instance.InitiateCall(call);
						}
					}
					else if((int)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value == (int)AlertTypes.ALERT_TYPE_BROADCAST_GROUP_MISSED_CALL)
					{
						// An empty broadcast group name is read as the dispatcher not being a
						// broadcaster for this group.
						string broadcastGroupName = m_tModuleLoader.GetDBInterface().GetBroadcastGroupName(m_strLocateUser);
						if(String.IsNullOrEmpty(broadcastGroupName))
						{
							m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, "Not a broadcaster for: " + m_strLocateUser);
							m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtMakeCallErrorHeader"), m_resourceManager.GetString("txtBroadcastCallErrorUserNotABroadcaster"), NotificationStatus.ERROR);
							// Returns before the EXIT log line below, so this path logs no exit
							// entry.
							return;
						}
						// The broadcast call starts only when the user confirms; answering No
						// leaves this branch without any further action or message.
						if (MessageBox.Show
							(
							  this,
							  this.m_resourceManager.GetString("txtMakeBroadcastCallConfirmation"),
							  this.m_resourceManager.GetString("txtMessageBoxCallControlCall"),
							  MessageBoxButtons.YesNo,
							  MessageBoxIcon.Question
							)
							== DialogResult.Yes
							)
						{

							BroadcastGroupCallReqDetails call = new BroadcastGroupCallReqDetails();
							call.ID = m_strLocateUser;
							call.Name = broadcastGroupName;
							call.SourceID = MakeCallSource.MAKE_CALL_SOURCE_BROADCAST_ALERTS;
							CallStateManager.Instance.InitiateCall(call);
						}
					}
					else
					{
						// The stored peer MDN is used directly as the callee number.
						OneToOneCallReqDetails call = new OneToOneCallReqDetails();
						call.MDN = m_strLocateUser;
						call.Name = m_strLocateUserName;
						call.SourceID = MakeCallSource.MAKE_CALL_SOURCE_ALERTS;
						CallStateManager.Instance.InitiateCall(call);
					}
				}
				else
				{
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_CALL_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "Call context menu click error (No contacts selected)"));
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_WARNING, "There are no selected rows.");
				}

				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
				ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
			}
		}


		/// <summary>
		/// Sends an IPA to the stored peer and marks every selected alert as attended. Any group
		/// alert type (group, ad hoc group or broadcast group) is refused with a message box and
		/// changes nothing.
		/// </summary>
		private void HandleContextMenuIPAClick(object sender, EventArgs e)
		{
			this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_IPA_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "IPA context menu click"));

			try
			{
				if(dataGridViewAlerts != null && dataGridViewAlerts.SelectedRows != null && dataGridViewAlerts.SelectedRows.Count > 0)
				{
					// The check looks only at the first selected row, so the branch depends on
					// that row's type even when several rows are selected.
					if((int)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value == (int)AlertTypes.ALERT_TYPE_GROUP_MISSED_CALL || (int)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value == (int)AlertTypes.ALERT_TYPE_ADHOC_GROUP_MISSED_CALL || (int)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value == (int)AlertTypes.ALERT_TYPE_BROADCAST_GROUP_MISSED_CALL)
					{
						
						this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_USER_AUDIT, this.m_tModuleLoader.GetAuditString("Alerts", AuditType.AUDIT_IPA_CONTEXT_MENU, Direction.DIRECTION_MENU_INTERNAL_REQ, "IPA context menu click error (Multiple contacts selected)"));
						MessageBox.Show
						(
							m_resourceManager.GetString("txtAlertsCantSendIPA"),
							m_resourceManager.GetString("txtMessageBoxCaptionIPA"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk
						);

					}
					else
					{
						// The status is written before the IPA is sent, so it is already stored if
						// sendIPA throws; the grid is only reloaded if sendIPA returns.
						UpdateActionStatus((int) ActionStatus.ACTION_STATUS_ATTENDED);
						this.m_tUIInterface.sendIPA(this.m_strLocateUserName, this.m_strLocateUser);
						UpdateAlerts();
					}

				}
				else
				{
					this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_WARNING, "There are no selected rows.");
				}

				this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
				ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
			}

		}

		/// <summary>
		/// Adds the three image columns and ten text columns, hides the internal ones, and leaves
		/// type image, status image, name and time visible in that display order. Each call appends
		/// another full set of columns.
		/// </summary>
		private void PrepareAlertsGrid()
		{
			// These three are the first columns added, so with no designer columns they take
			// indices 0, 1 and 2 and AlertID takes index 3, which the right-click handler reads by
			// number.
			DataGridViewColumn imageDirectionColumn = new KnCustomDataGridviewExtension.KnCustomDataGridViewImageColumn();
			imageDirectionColumn.Name = "DirectionImage";

			DataGridViewColumn imageTypeColumn = new KnCustomDataGridviewExtension.KnCustomDataGridViewImageColumn();
			imageTypeColumn.Name = "AlertTypeImage";

			DataGridViewColumn imageStatusColumn = new KnCustomDataGridviewExtension.KnCustomDataGridViewImageColumn();
			imageStatusColumn.Name = "AlertStatusImage";

			this.dataGridViewAlerts.Columns.Add(imageDirectionColumn);
			this.dataGridViewAlerts.Columns.Add(imageTypeColumn);
			this.dataGridViewAlerts.Columns.Add(imageStatusColumn);


			// CellValueNeeded passes the raw column index to the data retriever, so the order of
			// these Add calls decides which value each column receives.
			this.dataGridViewAlerts.Columns.Add("AlertID", "AlertID");
			this.dataGridViewAlerts.Columns.Add("AlertType", "AlertType");
			this.dataGridViewAlerts.Columns.Add("ActionStatus", "ActionStatus");
			this.dataGridViewAlerts.Columns.Add("IsIncoming", "IsIncoming");
			this.dataGridViewAlerts.Columns.Add("PeerMDN", "PeerMDN");
			this.dataGridViewAlerts.Columns.Add("PeerName", "PeerName");
			this.dataGridViewAlerts.Columns.Add("DispatcherID", "DispatcherID");
			this.dataGridViewAlerts.Columns.Add("AlertTimeStamp", "AlertTimeStamp");
			this.dataGridViewAlerts.Columns.Add("IsHistory", "IsHistory");
			this.dataGridViewAlerts.Columns.Add("AlertTimeStampFormat", "AlertTimeStampFormat");

            // Hidden columns still get values through CellValueNeeded, which is how the handlers
            // read AlertID, AlertType, ActionStatus and PeerMDN from a row.
            dataGridViewAlerts.Columns["DirectionImage"].Visible = false;
			this.dataGridViewAlerts.Columns["AlertID"].Visible= false;
			this.dataGridViewAlerts.Columns["AlertType"].Visible = false;
			this.dataGridViewAlerts.Columns["ActionStatus"].Visible = false;
			this.dataGridViewAlerts.Columns["IsIncoming"].Visible = false;
            dataGridViewAlerts.Columns["PeerMDN"].Visible = false;
            dataGridViewAlerts.Columns["DispatcherID"].Visible = false;
			this.dataGridViewAlerts.Columns["IsHistory"].Visible = false;
            dataGridViewAlerts.Columns["AlertTimeStamp"].Visible = false;
            // The time and name columns get the custom header cell; the other sortable columns
            // keep the default one.
            dataGridViewAlerts.Columns["AlertTimeStampFormat"].HeaderCell = new KnCustomDataGridviewExtension.KnCustomDataGridViewColumnHeaderCell();
            dataGridViewAlerts.Columns["PeerName"].HeaderCell = new KnCustomDataGridviewExtension.KnCustomDataGridViewColumnHeaderCell();
			
			this.dataGridViewAlerts.Columns["AlertTypeImage"].Visible = true;
			this.dataGridViewAlerts.Columns["AlertTypeImage"].SortMode = DataGridViewColumnSortMode.Programmatic;
			
			this.dataGridViewAlerts.Columns["AlertStatusImage"].Visible = true;
			this.dataGridViewAlerts.Columns["AlertStatusImage"].SortMode = DataGridViewColumnSortMode.Programmatic;
			
			this.dataGridViewAlerts.Columns["PeerName"].Visible = true;

			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].Visible = true;
				
			// Display order is set apart from column index, so these columns can show first
			// without changing the indices sent to the data retriever.
			this.dataGridViewAlerts.Columns["AlertTypeImage"].DisplayIndex		= 0;
			this.dataGridViewAlerts.Columns["AlertStatusImage"].DisplayIndex	= 1;
			this.dataGridViewAlerts.Columns["PeerName"].DisplayIndex			= 2;
			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].DisplayIndex= 3;

			this.dataGridViewAlerts.Columns["AlertTypeImage"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			this.dataGridViewAlerts.Columns["AlertTypeImage"].HeaderText = "";
			this.dataGridViewAlerts.Columns["AlertTypeImage"].ReadOnly = true;
				
			this.dataGridViewAlerts.Columns["AlertStatusImage"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			this.dataGridViewAlerts.Columns["AlertStatusImage"].HeaderText = "";
			this.dataGridViewAlerts.Columns["AlertStatusImage"].ReadOnly = true;
						
			this.dataGridViewAlerts.Columns["PeerName"].HeaderText = m_resourceManager.GetString("txtGenericName");
			this.dataGridViewAlerts.Columns["PeerName"].ReadOnly = true;
			this.dataGridViewAlerts.Columns["PeerName"].SortMode = DataGridViewColumnSortMode.Programmatic;
				
			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].HeaderText = m_resourceManager.GetString("txtGenericTime");
			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].SortMode = DataGridViewColumnSortMode.Programmatic;
			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].ReadOnly = true;
			// The format only affects values that arrive as formattable types such as DateTime;
			// ResetAlertDateFormat and ResetAlertTimeFormat rebuild this string when a parameter
			// changes.
			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;
			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
			// Overrides the designer's MultiSelect = false so that Parked and Completed can act on
			// several alerts at once.
			this.dataGridViewAlerts.MultiSelect = true;
		}

		/// <summary>
		/// Builds the columns, reads the filter and row count, and then wires selection tracking.
		/// The caller must run setResourceManager first, because the module loader and resource
		/// manager are used here. The dtTable argument is not read, and the method returns 0 even
		/// when it catches an error.
		/// </summary>
		public int SetUpAlertsDataGrid(DataTable dtTable)
		{
		 
            try
            {
				// Turned off while the grid is rebuilt so that no cell fetch runs against
				// half-built columns.
				_isAlertsCellvalueneededEnabled = false;

                // Columns must exist before RowCount is set, because a virtual grid needs columns
                // before it can take rows.
                PrepareAlertsGrid();

                // m_nTotalRecords bounds the rows that CellValueNeeded and CellFormatting will
                // serve. The filter is read first, as UpdateAlerts does.
                alertType = (DisplayAlertType) Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("ALERTFILTERTYPE"));
                m_nTotalRecords = m_tModuleLoader.GetDBInterface().AlertsDataRetreiverCount(alertType);
				try
				{
					// A failure here is rethrown only after the finally block has turned fetching
					// back on and wired the handlers; the outer catch then logs it and shows it.
					dataGridViewAlerts.RowCount = m_nTotalRecords;
				}
				catch
				{
					throw;
				}
				finally
				{
					this._isAlertsCellvalueneededEnabled = true;
                    toggleCellformatting = false;
                    // SelectionChanged is wired only here, so m_nSelectedAlertsIDsList stays empty
                    // until this method has run.
                    dataGridViewAlerts.CellFormatting += new DataGridViewCellFormattingEventHandler(dataGridViewAlerts_CellFormatting);
                    dataGridViewAlerts.SelectionChanged += new EventHandler(dataGridViewAlerts_SelectionChanged);
					// The repaint makes the grid request every visible cell, now with fetching
					// enabled.
					dataGridViewAlerts.Refresh();
				}
                
            }
            catch (Exception exc)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
                ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
            }
			return 0;
		}

        /// <summary>
        /// Does two jobs while cells paint: it gives the current cell a darker selection colour
        /// while the grid has focus, and for the name column it selects or deselects the row again
        /// to match m_nSelectedAlertsIDsList, so the selection follows alert IDs across
        /// virtual-mode reloads.
        /// </summary>
        private void dataGridViewAlerts_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

            try
            {  // Select the first cell on celll enter.
                // as this is virual mode grid the focus and selection looks goofy , this is to fix the issue.
                if (this.dataGridViewAlerts.CurrentCell != null && this.dataGridViewAlerts.CurrentCell.Selected == true
                    && this.dataGridViewAlerts.Focused == true)
                {
                    // Only the current cell gets RoyalBlue; other selected cells are given the
                    // grid's default selection colour.
                    if (e.RowIndex == this.dataGridViewAlerts.CurrentCell.RowIndex
                        && e.ColumnIndex == this.dataGridViewAlerts.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = this.dataGridViewAlerts.DefaultCellStyle.SelectionBackColor;
                    }
                }
                
                // The name column is chosen as the single trigger so that each row's selection is
                // set once per paint rather than once per cell.
                if (e.RowIndex > -1
                    && e.RowIndex < m_nTotalRecords
                    && e.ColumnIndex == this.dataGridViewAlerts.Columns["PeerName"].Index
                    && m_nSelectedAlertsIDsList.Count > 0
                    && this.dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertID"] != null)
                {
                    Int64 alertId = 0;
                    try
                    {
                        //.NET formatting issue. need to turn off the grid selection_changed while resetting the value.
                        alertId = (Int64)this.dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertID"].Value;
                        // Without the detach, each Selected change below would raise
                        // SelectionChanged, which clears the ID list and rebuilds it from a
                        // half-restored selection. The finally block attaches the handler again in
                        // every case.
                        dataGridViewAlerts.SelectionChanged -= new EventHandler(dataGridViewAlerts_SelectionChanged);
                        // Example: the list holds 42 and 57; after a sort, a row whose AlertID is
                        // 57 is selected and a row whose AlertID is 10 is deselected, whatever its
                        // position.
                        if (m_nSelectedAlertsIDsList.Contains(alertId))
                        {
                            this.dataGridViewAlerts.Rows[e.RowIndex].Selected = true;
                        }
                        else
                        {
                            this.dataGridViewAlerts.Rows[e.RowIndex].Selected = false;
                        }
                    }
                    catch (Exception)
                    {
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_DEBUG, " ALERTS ALERTID (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);                        
                    }
                    finally
                    { dataGridViewAlerts.SelectionChanged += new EventHandler(dataGridViewAlerts_SelectionChanged); }

                }
            }
            catch (Exception exc)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
            }
        }

		/// <summary>
		/// Stores the three dependencies the form needs, caches the database interface, and
		/// replaces the default date and time formats with the DATEFORMAT and TIMEFORMAT
		/// parameters. It must run before Load and before SetUpAlertsDataGrid. The return value is
		/// always 0.
		/// </summary>
		public int setResourceManager(ref ResourceManager tResourceManager, ref IModuleLoader tModuleLoader, IUIInterface tUIInterface)
		{
			try
			{
				this.m_resourceManager	= tResourceManager;
				this.m_tUIInterface		= tUIInterface;
				this.m_tModuleLoader	= tModuleLoader;
				
				_dbInterface = m_tModuleLoader.GetDBInterface();

				// If either parameter read throws, the catch reports the error and the defaults
				// stay for whichever format was not yet read.
				this.m_strDateFormat = m_tModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString();
				this.m_strTimeFormat = m_tModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT").ToString();
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, " " + exc.ToString());
				ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
			}

			return 0;
		}

		/// <summary>
		/// Re-reads the filter and the alert count, resizes the virtual grid to the count and
		/// repaints, which refetches every visible cell with the current sort. The dtTable argument
		/// is not read, and the return value is always 0.
		/// </summary>
		public int UpdateAlerts(DataTable dtTable = null)
		{
			this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

			try
			{

				// The filter is read first so that the count and the later cell fetches use the
				// same filter.
				alertType = (DisplayAlertType) Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("ALERTFILTERTYPE"));
				m_nTotalRecords = m_tModuleLoader.GetDBInterface().AlertsDataRetreiverCount(alertType);
				// Fetching is off while RowCount changes and is turned back on in the finally
				// block even if the resize throws.
				this._isAlertsCellvalueneededEnabled = false;
				try
				{
					_isRecordsCountSame = true;
					// Example: a grid of 12 rows and a new count of 11 sets the flag to false;
					// equal counts leave it true.
					if (dataGridViewAlerts.RowCount != this.m_nTotalRecords)
					{
						_isRecordsCountSame = false;
					}
					// Setting RowCount to 0 empties the grid; CellValueNeeded also ignores any row
					// index at or above m_nTotalRecords.
					this.dataGridViewAlerts.RowCount = m_nTotalRecords;
				}
				catch
				{
					throw;
				}
				finally
				{
					// The repaint is where the new data shows up, since the grid only asks for
					// values as it paints.
					this._isAlertsCellvalueneededEnabled = true;
					this.dataGridViewAlerts.Refresh();
				}
			}
			catch (Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + exc.ToString());
				ExceptionManager.Instance.Display(exc.Message, exc, FormDisplayType.MODELESS_WINDOW);
			}
			m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			return 0;
		}

		/// <summary>
		/// Cancels closing while the hidden switch button is disabled, which is the state Load
		/// leaves it in, so the pane stays open.
		/// </summary>
		private void frmAlerts_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(this.m_btnFormCloseDisable.Enabled == false)
			{
				e.Cancel = true;		
			}
			else
			{
				e.Cancel = false;
			}
		}

		/// <summary>
		/// On a right-click over a cell it fixes the selection, stores the chosen alert's ID, peer
		/// MDN and name for the menu handlers, sets which menu items are shown or enabled, and
		/// opens the context menu at the mouse position.
		/// </summary>
		private void dataGridViewAlerts_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Right)
				{
					// The menu only opens over a data cell while the grid has a current row;
					// clicks on headers or empty space do nothing.
					DataGridView.HitTestInfo hti = this.dataGridViewAlerts.HitTest(e.X, e.Y);
					if (hti.Type == DataGridViewHitTestType.Cell
						&& dataGridViewAlerts.CurrentRow != null
						&& dataGridViewAlerts.CurrentRow.Index != -1)
					{
						// A second hit test at the same point yields the row under the pointer,
						// which may differ from the current row.
						int currentRow = this.dataGridViewAlerts.HitTest(e.X, e.Y).RowIndex;

						//If the user right clicks without selecting any row end user will recieve a base exception in Windows Event logs and terminate dispatcher in the process
						if (currentRow >= 0)
						{
							// Index 3 is the AlertID column, given the order in which
							// PrepareAlertsGrid adds columns.
							Int64 alertId = (Int64)dataGridViewAlerts.Rows[currentRow].Cells[3].Value;

							//Prevent multi-selection when the user right-click or sends an IPA
							if (!m_nSelectedAlertsIDsList.Contains(alertId))
							{
								// A right-click outside the current selection replaces it with the
								// clicked row, while a right-click inside it keeps a multi-row
								// selection, so Parked and Completed then apply to all those rows.
								dataGridViewAlerts.ClearSelection();
								dataGridViewAlerts.Rows[currentRow].Selected = true;
							}
						}
						// The counts come from the ID list that SelectionChanged rebuilt after the
						// selection changes above.
						if (this.m_nSelectedAlertsIDsList.Count > 1)
						{
							// With several alerts selected only Parked and Completed stay visible,
							// since Locate, Call and IPA target a single peer.
							AlertsContextMenuDispalyItems(false);
						}
						else if (this.m_nSelectedAlertsIDsList.Count == 1)
						{							
							AlertsContextMenuDispalyItems(true);
							contextMenuStripIPA.Items[0].Enabled = true;
							// The details come from the selected row rather than the clicked row;
							// with one selection and the clicked row inside it, they are the same
							// row.
							m_nAlertId = (long)(dataGridViewAlerts.SelectedRows[0].Cells["AlertID"].Value);
							m_strLocateUser = (string)dataGridViewAlerts.SelectedRows[0].Cells["PeerMDN"].Value;
							m_strLocateUserName = (string)dataGridViewAlerts.SelectedRows[0].Cells["PeerName"].Value;
							// For single-peer alert types, Locate is enabled only if the peer is a
							// dispatcher contact; group and broadcast group alerts keep it enabled
							// and their own handler branches decide.
							if((AlertTypes)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value != AlertTypes.ALERT_TYPE_GROUP_MISSED_CALL
								&& (AlertTypes)dataGridViewAlerts.SelectedRows[0].Cells["AlertType"].Value != AlertTypes.ALERT_TYPE_BROADCAST_GROUP_MISSED_CALL)
							{
								contextMenuStripIPA.Items[0].Enabled = m_tModuleLoader.GetDBInterface().IsDispatcherContact(m_strLocateUser);
							}
							// Trailing whitespace is removed before the values are used as IDs and
							// names in locate and call requests.
							m_strLocateUser = m_strLocateUser.TrimEnd();
							m_strLocateUserName = m_strLocateUserName.TrimEnd();
						}
						else
						{
							// An empty ID list means no menu is shown.
							return;
						}
					
						// Shown in grid coordinates, since e.Location is relative to the grid.
						contextMenuStripIPA.Show(this.dataGridViewAlerts, e.Location);
					}
				}
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
			}
		}


        /// <summary>
        /// Shows or hides items 0 to 2 (Locate, Call, IPA) together; Parked and Completed at 3 and
        /// 4 stay visible in both cases.
        /// </summary>
        private void AlertsContextMenuDispalyItems(bool IsSingleSelection)
        {
			// Hiding sets Visible rather than removing items, so the indices stay stable between
			// right-clicks.
			if(IsSingleSelection)
			{
				contextMenuStripIPA.Items[0].Visible = true;
				contextMenuStripIPA.Items[1].Visible = true;
				contextMenuStripIPA.Items[2].Visible = true;
			}
			else
			{
				contextMenuStripIPA.Items[0].Visible = false;
				contextMenuStripIPA.Items[1].Visible = false;
				contextMenuStripIPA.Items[2].Visible = false;
			}
		}

		/// <summary>
		/// A left click on a sortable header sets the database sort column and flips the shared
		/// sort order. Clearing the selection and repainting then refetches every visible cell in
		/// the new order.
		/// </summary>
		private void dataGridViewAlerts_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			try
			{
                //Apparently the button data value gets set before the sort occurs 
                //so if there is bad data in the DB sorting on the column will change the column data ref: case CONF-ISSUE-0001252  4 sept. 2009
                if (e.Button == MouseButtons.Left)
                {
                    // The image columns sort by the underlying AlertType and ActionStatus values,
                    // since the name sent to the data retriever is a data column name, not a grid
                    // column name.
                    if (e.ColumnIndex == this.dataGridViewAlerts.Columns["AlertTypeImage"].Index)
                    {
                        this.m_strSortColumnName = "AlertType";
                        this.SortOrder("AlertTypeImage");

                    }
                    else if (e.ColumnIndex == this.dataGridViewAlerts.Columns["AlertStatusImage"].Index)
                    {
                        this.m_strSortColumnName = "ActionStatus";
                        this.SortOrder("AlertStatusImage");

                    }
                    else if (e.ColumnIndex == this.dataGridViewAlerts.Columns["PeerName"].Index)
                    {
                        this.m_strSortColumnName = "PeerName";
                        this.SortOrder("PeerName");
                    }
                    else  if (e.ColumnIndex == this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].Index)
                    { 
                        this.m_strSortColumnName = "AlertTimeStampFormat";
                        this.SortOrder("AlertTimeStampFormat");
                     }
                    // Row positions change after sorting, so the selection is cleared;
                    // SelectionChanged then empties the ID list.
                    this.dataGridViewAlerts.ClearSelection();
                    this.dataGridViewAlerts.Refresh();
                }
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
			}
			
		}

		/// <summary>
		/// Resets every header glyph and then flips the one shared order for the named column. The
		/// order is not reset when the column changes: with time descending, clicking Name gives
		/// Name ascending, and clicking Name again gives descending.
		/// </summary>
		private void SortOrder(string columnName)
		{
			// Only one column shows a glyph at a time, matching the single sort column kept in
			// m_strSortColumnName.
			foreach (DataGridViewColumn column in dataGridViewAlerts.Columns)
			{
				column.HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.None;
			}
			// Any value other than "ASC" becomes "ASC", so the field only ever holds "ASC" or
			// "DESC" after the first click.
			if (this.m_strSortOrder == "ASC")
			{
				this.m_strSortOrder = "DESC";
				dataGridViewAlerts.Columns[columnName].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
			}
			else
			{
				this.m_strSortOrder = "ASC";
				dataGridViewAlerts.Columns[columnName].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Ascending;
			}
		}
		/// <summary>
		/// Supplies each cell's value on demand from the database interface by row index, raw
		/// column index, sort column, sort order and filter. A null result leaves the cell empty.
		/// </summary>
		private void dataGridViewAlerts_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			try
			{
                 // Indices outside 0 to m_nTotalRecords - 1, or requests made while fetching is
                 // off, are ignored, so the grid can resize without querying rows the database no
                 // longer counts.
                 if(_isAlertsCellvalueneededEnabled && e.RowIndex >= 0 && e.RowIndex < m_nTotalRecords && e.ColumnIndex >= 0)
                 {
                     // Because values are fetched per cell, the sort is applied by the data
                     // retriever, and a different sort or filter changes which alert each row
                     // index maps to.
                     object objValue = _dbInterface.AlertsDataReteriver(e.RowIndex, e.ColumnIndex, m_strSortColumnName, m_strSortOrder, this.alertType);
                     if (objValue != null)
                     {
                         e.Value = objValue;
                     }					
                 }
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
			}

		}
		
		/// <summary>
		/// Writes the given status for every selected alert ID in one database call, posts an audit
		/// message per ID for parked or completed, and repaints the grid unless the status is
		/// completed.
		/// </summary>
		private void UpdateActionStatus(int nActionStatus)
		{
			this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

			try
			{
				// With no selected IDs nothing is written or audited, but the repaint below still
				// runs.
				if(this.m_nSelectedAlertsIDsList != null && this.m_nSelectedAlertsIDsList.Count > 0)
				{
					this.m_tModuleLoader.GetDBInterface().UpdateAlerts(this.m_nSelectedAlertsIDsList, nActionStatus);
					foreach(long alertId in this.m_nSelectedAlertsIDsList)
					{
						// Attended, the status the IPA handler sets, posts no per-alert audit
						// message here.
						if (nActionStatus == (int) ActionStatus.ACTION_STATUS_PARKED)
						{
							m_tUIInterface.postAuditMessage("IPA", "REQUEST TO PARKED ALERT", alertId, "");
						}
						else if (nActionStatus == (int) ActionStatus.ACTION_STATUS_COMPLETED)
						{
							m_tUIInterface.postAuditMessage("IPA", "REQUEST TO COMPLETED ALERT", alertId, "");
						}
					}
				}
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
			}
			// A completed status skips this repaint because the Completed handler reloads the grid
			// through UpdateAlerts straight after.
			if(nActionStatus != (int) ActionStatus.ACTION_STATUS_COMPLETED)
			{
				dataGridViewAlerts.Refresh();
			}
			this.m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_INFO, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
		}

		private void dataGridViewAlerts_Scroll(object sender, ScrollEventArgs e)
		{
			Console.WriteLine(e.OldValue + e.NewValue);
		}

		/// <summary>
		/// Applies the generic font to the grid and the context menu; the header font argument is
		/// not used.
		/// </summary>
		public void ApplyFontSettings(Font tHeaderFont, Font tGenericFontFamily)
		{
			this.dataGridViewAlerts.Font = tGenericFontFamily;
			
			this.contextMenuStripIPA.Font = tGenericFontFamily;
		}

		/// <summary>
		/// Re-reads only the date part and rebuilds the column format with the current time part;
		/// ResetAlertTimeFormat does the reverse.
		/// </summary>
		internal void ResetAlertDateFormat()
		{
			this.m_strDateFormat = m_tModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString();

			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;

		}
		internal void ResetAlertTimeFormat()
		{
			this.m_strTimeFormat = m_tModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT").ToString();

			this.dataGridViewAlerts.Columns["AlertTimeStampFormat"].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;
		}

		/// <summary>
		/// Rebuilds m_nSelectedAlertsIDsList from the rows now selected, so the list always mirrors
		/// the grid's selection at the last change.
		/// </summary>
		private void dataGridViewAlerts_SelectionChanged(object sender, EventArgs e)
		{
			try
			{
                // Cleared first so that deselected alerts drop out of the list.
                m_nSelectedAlertsIDsList.Clear();
				foreach (DataGridViewRow row in dataGridViewAlerts.SelectedRows)
				{
					// Rows whose AlertID has not been fetched yet give null and are left out; an
					// AlertID that is not boxed as Int64 throws, and the catch logs it.
					if (row.Cells["AlertID"].Value != null)
                    {
                        Int64 alertId = (Int64) row.Cells["AlertID"].Value;
                        m_nSelectedAlertsIDsList.Add(alertId);
                    }
				}
			}
			catch (Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, exc.ToString());
			}
		}

		/// <summary>
		/// Sets a cell's tooltip when the pointer enters it: the type image gets the alert type
		/// name, the status image gets the action status name, and the name column gets the peer
		/// MDN in display form. Types or statuses not listed leave any earlier tooltip in place.
		/// </summary>
		private void dataGridViewAlerts_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
				{
					if (e.ColumnIndex == this.dataGridViewAlerts.Columns["AlertTypeImage"].Index)
					{
						if (this.dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertType"].Value != null)
						{
							try
							{
								// Unboxing the cell to the enum only works if it holds a value of
								// the enum's underlying type; any other type throws and is logged
								// at debug level.
								if ((AlertTypes)dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertType"].Value == AlertTypes.ALERT_TYPE_IPA)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertTypeImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertTypeIpaAlert");
								}
								else if ((AlertTypes)dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertType"].Value == AlertTypes.ALERT_TYPE_ONE_TO_ONE_MISSED_CALL)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertTypeImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertTypeOneToOneMissedCallAlert");
								}
								else if ((AlertTypes)dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertType"].Value == AlertTypes.ALERT_TYPE_ADHOC_GROUP_MISSED_CALL)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertTypeImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert");
								}
								else if ((AlertTypes)dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertType"].Value == AlertTypes.ALERT_TYPE_GROUP_MISSED_CALL)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertTypeImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertTypeGroupMissedCallAlert");
								}
								else if ((AlertTypes)dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertType"].Value == AlertTypes.ALERT_TYPE_BROADCAST_GROUP_MISSED_CALL)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertTypeImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertTypeBroadcastGroupMissedCallAlert");
								}
							}
							catch(Exception)
							{
								m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_DEBUG, " ALERTS TYPE TOOL TIP (CELLMOUSEENTER), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
							}
						}
						else
						{
							m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, "ALERT TYPE CELL VALUE IS NULL WHILE DISPLAYING TOOLTIP. COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
						}

					}
					else if (e.ColumnIndex == this.dataGridViewAlerts.Columns["AlertStatusImage"].Index)
					{
						if (this.dataGridViewAlerts.Rows[e.RowIndex].Cells["ActionStatus"].Value != null)
						{
							try
							{
								// No tooltip is set for a completed status, so such cells keep
								// whatever tooltip they had.
								if ((ActionStatus)dataGridViewAlerts.Rows[e.RowIndex].Cells["ActionStatus"].Value == ActionStatus.ACTION_STATUS_UNATTENDED)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertStatusImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertActionStatusUnattended");
								}
								else if ((ActionStatus)dataGridViewAlerts.Rows[e.RowIndex].Cells["ActionStatus"].Value == ActionStatus.ACTION_STATUS_PARKED)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertStatusImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertActionStatusParked");
								}
								else if ((ActionStatus)dataGridViewAlerts.Rows[e.RowIndex].Cells["ActionStatus"].Value == ActionStatus.ACTION_STATUS_ATTENDED)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertStatusImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertActionStatusAttended");
								}
								else if ((ActionStatus)dataGridViewAlerts.Rows[e.RowIndex].Cells["ActionStatus"].Value == ActionStatus.ACTION_STATUS_EXPIRING)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertStatusImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertActionStatusExpiring");
								}
								else if ((ActionStatus)dataGridViewAlerts.Rows[e.RowIndex].Cells["ActionStatus"].Value == ActionStatus.ACTION_STATUS_EXPIRED)
								{
									dataGridViewAlerts.Rows[e.RowIndex].Cells["AlertStatusImage"].ToolTipText = this.m_resourceManager.GetString("txtGenericAlertActionStatusExpired");
								}
								
							}
							catch(Exception)
							{
								m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_DEBUG, " ALERTS ACTION STATUS TOOL TIP (CELLMOUSEENTER), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
							}
						}
						else
						{
							m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, "ALERT STATUS CELL VALUE IS NULL WHILE DISPLAYING TOOLTIP. COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
						}

					}
					else if (e.ColumnIndex == this.dataGridViewAlerts.Columns["PeerName"].Index)
					{
						// These checks test the cells, not their values; a null PeerMDN value
						// makes ToString throw, which the inner catch logs.
						if (this.dataGridViewAlerts.Rows[e.RowIndex].Cells["PeerName"] != null
							&& this.dataGridViewAlerts.Rows[e.RowIndex].Cells["PeerMDN"] != null)
						{
							try
							{
								// The false argument is passed straight through to the module
								// loader's display normalisation of the MDN.
								dataGridViewAlerts.Rows[e.RowIndex].Cells["PeerName"].ToolTipText = m_tModuleLoader.DisplayPhoneNumberNormalization(this.dataGridViewAlerts.Rows[e.RowIndex].Cells["PeerMDN"].Value.ToString(), false);
							}
							catch (Exception)
							{
								m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_DEBUG, " ALERTS PEER NAME TOOL TIP (CELLMOUSEENTER), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
							}
						}
						else
						{
							m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_ERROR, "PEER NAME/MDN CELL VALUE IS NULL WHILE DISPLAYING TOOLTIP. COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
						}
					}
				}
			}
			catch(Exception exc)
			{
				m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_DEBUG, "ERROR IN ALERTS (CELLMOUSEENTER), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex + " ERROR MSG :: " + exc.Message);
			}
		}

        /// <summary>
        /// Because a handler is attached, the grid shows none of its own error dialogs for cell
        /// data errors; they are only logged as warnings.
        /// </summary>
        private void dataGridViewAlerts_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGGER_MESSAGE_WARNING, "Alerts grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

		/// <summary>
		/// Disposes the designer container, which owns the context menu, and then the base form.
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
		/// Creates the grid in virtual mode with full-row selection and no user add, delete or
		/// resize of rows, wires the value, header-click, data-error and mouse-up handlers, and
		/// hooks Load and FormClosing. MultiSelect set here is later overridden by
		/// PrepareAlertsGrid.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dataGridViewAlerts = new System.Windows.Forms.DataGridView();
			this.contextMenuStripIPA = new System.Windows.Forms.ContextMenuStrip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewAlerts)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridViewAlerts
			// 
			this.dataGridViewAlerts.AllowUserToAddRows = false;
			this.dataGridViewAlerts.AllowUserToDeleteRows = false;
			this.dataGridViewAlerts.AllowUserToResizeRows = false;
			this.dataGridViewAlerts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewAlerts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewAlerts.Location = new System.Drawing.Point(0, 0);
			this.dataGridViewAlerts.MultiSelect = false;
			this.dataGridViewAlerts.Name = "dataGridViewAlerts";
			this.dataGridViewAlerts.RowHeadersVisible = false;
			this.dataGridViewAlerts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewAlerts.Size = new System.Drawing.Size(326, 283);
			this.dataGridViewAlerts.TabIndex = 1;
			this.dataGridViewAlerts.VirtualMode = true;
			this.dataGridViewAlerts.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridViewAlerts_CellValueNeeded);
			this.dataGridViewAlerts.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewAlerts_ColumnHeaderMouseClick);
			this.dataGridViewAlerts.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewAlerts_DataError);
			this.dataGridViewAlerts.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridViewAlerts_MouseUp);
			// 
			// contextMenuStripIPA
			// 
			this.contextMenuStripIPA.Name = "contextMenuStripIPA";
			this.contextMenuStripIPA.Size = new System.Drawing.Size(61, 4);
			// 
			// frmAlerts
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(326, 283);
			this.Controls.Add(this.dataGridViewAlerts);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "frmAlerts";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAlerts_FormClosing);
			this.Load += new System.EventHandler(this.frmAlerts_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewAlerts)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
