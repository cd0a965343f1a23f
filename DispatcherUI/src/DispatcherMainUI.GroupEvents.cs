/*
 * Reacts to events delivered as ModuleLoader.CUIEvent objects by passing them to the form's child
 * views: contacts and groups, call control, call logs, maps, settings and the monitor-group
 * control. Most handlers switch on the event's string code. "200" takes the success path, "202"
 * leaves the UI unchanged in the TGSc change handlers, and other codes show an error toast or, for
 * the TGSc queries, end the application. Group and broadcast-group deletion also check the shared
 * CallReadyContext singleton and tear down call state when it refers to the removed group. Command
 * timeouts lead to a warning, to closing the form, or to a forced exit, depending on the command
 * and the event's canContinueOnTimeOut flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DispatcherUI;
using DravaVel;

using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.Media;
using System.Configuration;
using DeviceMonitor;

namespace DispatcherUI
{
    public partial class DispatcherMainUI : Form, DravaVel.IUIInterface
    {
        /// <summary>
        /// Removes a deleted group from the views that show it. The group ID is cleared from the
        /// contacts view's selection first, then group details are refreshed through
        /// HandleGroupDetailsModified. The monitor control then receives MGC_DELETE_COMPLETE and
        /// MGC_GROUP_SELECT, in that order.
        /// </summary>
        private void HandleGroupDeleted(ModuleLoader.CUIEvent cUIEvent)
        {
            // The trace line is built from the runtime type's full name and the current method
            // name found by reflection, for example
            // "ENTER::DispatcherUI.DispatcherMainUI.HandleGroupDeleted".
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            
            // Any exception from the child views is logged at error level with its full ToString
            // text and then swallowed. The EXIT trace is still written and the caller never sees
            // the failure.
            try
            {
                this._frmContactsGroups.ClearSelectedGroup(cUIEvent.m_strGroupID);
                this.HandleGroupDetailsModified(cUIEvent);
                // The two monitor actions receive the same event. Delete-complete is sent before
                // the group-select action.
                this._tgsGroup.PerformMonitorGroupAction((MonitorGroupActions.MGC_DELETE_COMPLETE), cUIEvent);
                this._tgsGroup.PerformMonitorGroupAction((MonitorGroupActions.MGC_GROUP_SELECT), cUIEvent);
                // Call state is reset only when the call-ready context points at the deleted
                // group. ReSetCallInfo and HandleCallDisconnect then clear the form's call details
                // and the call control panel. Calls prepared for other groups are left untouched.
                if ((CallReadyContext.Instance.ID == cUIEvent.m_strGroupID))
                {
                    CallReadyContext.Instance.ResetCallReadyContext();
                    this.ReSetCallInfo();
                    this._frmCallControl.HandleCallDisconnect();
                }
            }
            
            catch (Exception e)
            {
                this.postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_ERROR, e.ToString());
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));

        }

        /// <summary>
        /// Shows an information toast that announces a broadcast group deletion. The event's group
        /// name fills the resource format string, so a group named "Alpha" is inserted wherever
        /// that format places its first argument.
        /// </summary>
        private void BroadcastGrpDeletedTstMsg(ModuleLoader.CUIEvent cUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            this.ShowTaskBar(_resourceManager.GetString("txtBGGroupDeletedToastmsgHdr"), String.Format(_resourceManager.GetString("txtBGGroupDeletedToastmsg"), cUIEvent.m_strGroupName), ModuleLoader.NotificationStatus.INFORMATION);
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }
             
        /// <summary>
        /// The broadcast-group counterpart of HandleGroupDeleted. The broadcast group list is
        /// reloaded. If the call-ready context targets the removed group, that context is reset,
        /// the call is disconnected and the broadcast panel is hidden. Exceptions are logged and
        /// swallowed in the same way.
        /// </summary>
        private void HandleBroadcastGroupDeleted(ModuleLoader.CUIEvent cUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            
            try
            {
                this._frmContactsGroups.UpdateBroadcastGroups();
                if ((CallReadyContext.Instance.ID == cUIEvent.m_strGroupID))
                {
                    CallReadyContext.Instance.ResetCallReadyContext();
                    this._frmCallControl.HandleCallDisconnect();
                    this._frmCallControl.HideBroadcastPanel();
                }
            }
            
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_ERROR, e.ToString());
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            
        }

        /// <summary>
        /// Forwards the whole call-duration event to the call log view, with no checks on its code.
        /// </summary>
        private void HandleUpdateCallDuration(ModuleLoader.CUIEvent cUIevent)
        {
            this._frmCallLogs.UpdateCallDuration(cUIevent);
        }

        /// <summary>
        /// Asks the call log view to reload its call log list. It takes no event data.
        /// </summary>
        private void HandleAutoRefreshCallLogs()
        {
            this._frmCallLogs.RefreshCallLogs();
        }

        /// <summary>
        /// Asks the call log view to reload its alert logs.
        /// </summary>
        private void HandleAutoUpdateAlertLogs()
        {
            this._frmCallLogs.RefreshAlertLogs();
        }

        /// <summary>
        /// Public entry point for automatic audit log refreshes. It passes the received event on to
        /// RefreshAuditLogs.
        /// </summary>
        public void HandleAutoRefreshAuditLogs(ModuleLoader.CUIEvent cUIEvent)
        {
            this.RefreshAuditLogs(cUIEvent);
        }

        /// <summary>
        /// The event parameter is optional. With the default of null, the call log view receives
        /// null in place of an event.
        /// </summary>
        public void RefreshAuditLogs(ModuleLoader.CUIEvent cUIEvent = null)
        {
            this._frmCallLogs.RefreshAuditLogs(cUIEvent);
        }

        /// <summary>
        /// Passes broadcast-group delivery report events to the call log view.
        /// </summary>
        private void HandleBroadcastGroupDeliveryReport(ModuleLoader.CUIEvent cUIEvent)
        {
            this._frmCallLogs.UpdateDeliveryReport(cUIEvent);
        }
        /// <summary>
        /// Handles the reply to a request to switch TGSc mode. On "200" the new mode is read from
        /// the event, stored in IsTGSModeEnabled, pushed to the monitor-group control and announced
        /// by a toast. "202" changes nothing. Any other code pushes the mode the form still records
        /// back to the control and shows an error toast.
        /// </summary>
        private void HandleSetTGScModeRespAndNotify(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    ModuleLoader.TGSEvent tgsEvent;
                    bool tgscMode;
                    // The "200" reply must be a TGSEvent. The as cast yields null for any other
                    // event type, and reading TGscMode on the next line would then throw.
                    tgsEvent = (cUIEvent as ModuleLoader.TGSEvent);
                    // Only a TGscMode of exactly 1 counts as enabled. For example, 1 gives true,
                    // while 0 or 2 gives false.
                    tgscMode = (tgsEvent.TGscMode == 1) ? true : false;
                    this.IsTGSModeEnabled = tgscMode;
                    // The stored flag is updated before the control is told, so IsTGSModeEnabled
                    // already holds the new mode when the toast text is chosen below.
                    this._tgsGroup.TGSModeChange(tgscMode);
                    if (IsTGSModeEnabled)
                    {
                        ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscModeEnabled"), ModuleLoader.NotificationStatus.INFORMATION);
                    }
                    else
                    {
                        ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscModeDisabled"), ModuleLoader.NotificationStatus.INFORMATION);
                    }
                    break;

                case "202":
                    break;

                default:
                    this._tgsGroup.TGSModeChange(IsTGSModeEnabled);
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtSettingTgscModeFailed"), ModuleLoader.NotificationStatus.ERROR);
                    break;
            }
        }
        /// <summary>
        /// Handles the reply to a TGSc group deletion. "200" stores the groups through
        /// MGC_GROUPS_STORE and shows a success toast. "202" leaves everything as it is. Other
        /// codes show an error toast. Every code except "202" re-enables priority drops.
        /// </summary>
        private void HandleDeleteTGScGroupRespAndNotify(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    this._tgsGroup.PerformMonitorGroupAction((DravaVel.MonitorGroupActions.MGC_GROUPS_STORE), cUIEvent);
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupDeletedSuccess"), ModuleLoader.NotificationStatus.INFORMATION);
                    SetMonitorGrpPriorityClickResp();                    
                    break;

                case "202":
                    break;

                default:
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupDeletedFailed"), ModuleLoader.NotificationStatus.ERROR);
                    SetMonitorGrpPriorityClickResp();
                    break;
            }
        }

        /// <summary>
        /// Turns priority dropping on the monitor group control back on through the static
        /// AllowPriorityDrop flag, and logs this at debug level. The add, update and delete TGSc
        /// handlers call this once a reply other than "202" arrives, so the flag stays unchanged
        /// while only "202" replies come in.
        /// </summary>
        private void SetMonitorGrpPriorityClickResp()
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_DEBUG, "Setting AllowPriorityDrop: true");
            MonitorGroupControl.AllowPriorityDrop = true;
        }

        /// <summary>
        /// Handles the reply to a TGSc group update. "200" applies MGC_GROUPS_UPDATE and shows a
        /// success toast. Failures show an error toast. Priority dropping is re-enabled on both
        /// paths but not on "202".
        /// </summary>
        private void HandleUpdateTGScGroupRespAndNotify(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    this._tgsGroup.PerformMonitorGroupAction((DravaVel.MonitorGroupActions.MGC_GROUPS_UPDATE), cUIEvent);
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupUpdateSuccess"), ModuleLoader.NotificationStatus.INFORMATION);
                    SetMonitorGrpPriorityClickResp();
                    break;

                case "202":
                    break;

                default:
                    SetMonitorGrpPriorityClickResp();
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupUpdateFailed"), ModuleLoader.NotificationStatus.ERROR);
                    break;
            }
        }
        /// <summary>
        /// Handles the reply to adding a TGSc group. "200" reloads the groups through
        /// MGC_GROUPS_LOAD. Failures choose between a group-limit message and a generic message.
        /// Priority dropping is re-enabled after both paths.
        /// </summary>
        private void HandleAddTGScGroupRespAndNotify(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    this._tgsGroup.PerformMonitorGroupAction((DravaVel.MonitorGroupActions.MGC_GROUPS_LOAD), cUIEvent);
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupAdditionSuccess"), ModuleLoader.NotificationStatus.INFORMATION);
                    SetMonitorGrpPriorityClickResp();
                    break;

                case "202":
                    break;

                default:
                    string message;
                    // Only this exact description text selects the message that includes the group
                    // limit. Any other description, including null, falls to the generic failure
                    // toast.
                    if (cUIEvent.m_sDescription == "SCANLIST_ENTRY_LIMIT_REACHED")
                    {                        
                       // maxTGScGroups is set in HandleGetTGScConfigResponse. The same value fills
                       // the first three format arguments, so a MaxGroups of 16 shows 16 in each
                       // placeholder the resource text uses.
                       message = String.Format(_resourceManager.GetString("txtTgscGroupAdditionFailedDueToMaxGroups"), maxTGScGroups, maxTGScGroups, maxTGScGroups);

                       ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), message, ModuleLoader.NotificationStatus.ERROR);
                    }
                    else
                    {
                        ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupAdditionFailed"), ModuleLoader.NotificationStatus.ERROR);
                    }
                    SetMonitorGrpPriorityClickResp();
                    break;
            }
        }

        /// <summary>
        /// Handles the reply to deleting a whole TGSc list. On "200" the monitor control removes
        /// the list using the event. It reuses the group-deleted success and failure toast texts,
        /// and it re-enables priority drops on every code except "202".
        /// </summary>
        private void HandleDeleteTGScListRespAndNotify(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    this._tgsGroup.DeleteTGScList(cUIEvent);
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupDeletedSuccess"), ModuleLoader.NotificationStatus.INFORMATION);
                    SetMonitorGrpPriorityClickResp();
                    break;

                case "202":
                    break;

                default:
                    ShowTaskBar(this._resourceManager.GetString("txtTgscNotificationHeader"), this._resourceManager.GetString("txtTgscGroupDeletedFailed"), ModuleLoader.NotificationStatus.ERROR);
                    SetMonitorGrpPriorityClickResp();
                    break;
            }
        }

        /// <summary>
        /// Completes the request for all TGSc list details. On every code, the
        /// CMD_ALL_TGSC_LIST_DETAILS progress entry is stopped. This handler has no "202" case, so
        /// every code other than "200" also stops the overall progress notification, shows the code
        /// in a message box and force-exits.
        /// </summary>
        private void HandleGetAllTGScListDetailsResponse(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    _progressManager.StopShowingCommand(ModuleLoader.Command.CMD_ALL_TGSC_LIST_DETAILS.ToString());
                    break;
                default:
                    _progressManager.StopShowingCommand(ModuleLoader.Command.CMD_ALL_TGSC_LIST_DETAILS.ToString());
                    _progressManager.StopProgressNotification();
                    // The message box is modal, so the application exits only after the user
                    // dismisses it. With code "500", for example, the text reads "Failed to get
                    // TGS List 500".
                    MessageBox.Show("Failed to get TGS List " + cUIEvent.m_strCode);
                    ForceExitApplication();
                    break;
            }
           
        }

        /// <summary>
        /// Completes the TGSc mode query. On "200" IsTGSModeEnabled is set from TGscMode, using the
        /// same rule that only 1 means enabled. The progress entry is cleared and then the monitor
        /// control is given the mode. Any other code stops progress, reports the code and
        /// force-exits.
        /// </summary>
        private void HandleGetTGScModeResponse(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    ModuleLoader.TGSEvent tgsEvent;
                    tgsEvent = (cUIEvent as ModuleLoader.TGSEvent);
                    IsTGSModeEnabled = (tgsEvent.TGscMode == 1) ? true : false;
                    _progressManager.StopShowingCommand(ModuleLoader.Command.CMD_GET_TGSC_MODE.ToString());
                    _tgsGroup.TGSModeChange(IsTGSModeEnabled);
                    break;
                default:
                    _progressManager.StopShowingCommand(ModuleLoader.Command.CMD_GET_TGSC_MODE.ToString());
                    _progressManager.StopProgressNotification();
                    MessageBox.Show("Failed to get TGS Mode " + cUIEvent.m_strCode);
                    ForceExitApplication();
                    break;
            }
        }

        /// <summary>
        /// Completes the TGSc configuration query. On "200" five settings are copied from the event
        /// into the static ConfigParams. Any other code stops progress, reports the code and
        /// force-exits, the same way as the other TGSc queries.
        /// </summary>
        private void HandleGetTGScConfigResponse(ModuleLoader.CUIEvent cUIEvent)
        {
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    ModuleLoader.TGSEvent tgsEvent;
                    tgsEvent = (cUIEvent as ModuleLoader.TGSEvent);
                    ConfigParams.DefaultGroupPriority = tgsEvent.TGScConfig.DefaultGroupPriority;
                    ConfigParams.IsEditEnabled = tgsEvent.TGScConfig.IsEditEnabled;
                    ConfigParams.MaxGroups = tgsEvent.TGScConfig.MaxGroups;
                    ConfigParams.MaxPriority = tgsEvent.TGScConfig.MaxPriority;
                    ConfigParams.MaxScanLists = tgsEvent.TGScConfig.MaxScanLists;
                    // MaxGroups is also kept in maxTGScGroups, because
                    // HandleAddTGScGroupRespAndNotify formats its group-limit error message from
                    // this field.
                    maxTGScGroups=tgsEvent.TGScConfig.MaxGroups;
                    _progressManager.StopShowingCommand(ModuleLoader.Command.CMD_GET_TGSC_CONFIG.ToString());
                    break;
                default:
                    _progressManager.StopShowingCommand(ModuleLoader.Command.CMD_GET_TGSC_CONFIG.ToString());
                    _progressManager.StopProgressNotification();
                    MessageBox.Show("Failed to get TGS configuration " + cUIEvent.m_strCode);
                    ForceExitApplication();
                    break;
            }

        }

        /// <summary>
        /// When on-demand location validity expires, the event's JSON string is handed to the map
        /// so it can set the marker icon.
        /// </summary>
        private void HandleMapOndemandLocValidityExpiry(ModuleLoader.CUIEvent cUIEvent)
        {
            this._frmMaps.MapODLSetIcon(cUIEvent.m_strJSONString);
        }

        /// <summary>
        /// The map icon is updated from the event JSON first, for every code. Codes other than
        /// "200" then choose the feedback. "423" hands the event to settings through
        /// SetOndemandMinInterval. "403" and "699" show their own toasts. All other codes show a
        /// generic error toast.
        /// </summary>
        private void HandleMapOnDemandLocNotify(ModuleLoader.CUIEvent cUIEvent)
        {
            this._frmMaps.MapODLSetIcon(cUIEvent.m_strJSONString);
            if ((cUIEvent.m_strCode != "200"))
            {
                if ((cUIEvent.m_strCode == "423"))
                {
                    this._frmSettings.SetOndemandMinInterval(cUIEvent);
                }
                else if ((cUIEvent.m_strCode == "403"))
                {
                    this._taskbarNotifier.Show(this._resourceManager.GetString("txtODLCaption"), this._resourceManager.GetString("UI_Map_ODL_ToastMsg_NonFleetFailedMsg"), 500, 3000, 500);
                }
                else if ((cUIEvent.m_strCode == "699"))
                {
                    this._taskbarNotifier.Show(this._resourceManager.GetString("txtODLCaption"), this._resourceManager.GetString("UI_Map_ODL_ToastMsg_UnSupportFleetFailedMsg"), 500, 3000, 500);
                }
                else
                {
                    this._taskbarNotifier.Show(this._resourceManager.GetString("txtODLCaption"), this._resourceManager.GetString("UI_Map_ODL_ToastMsg_GenericError"), 500, 3000, 500);
                }
            }
        }
        /// <summary>
        /// Passes the JSON of an on-demand location response to the map icon update. The code is
        /// not checked here.
        /// </summary>
        private void HandleMapOnDemandLocResponse(ModuleLoader.CUIEvent cUIEvent)
        {
            this._frmMaps.MapODLSetIcon(cUIEvent.m_strJSONString);
        }

        /// <summary>
        /// Passes the on-demand location configuration event to settings so the boundaries can be
        /// applied. Exceptions are logged using only their Message text, so the stack trace is not
        /// written, unlike in HandleGroupDeleted.
        /// </summary>
        private void HandleMapOndemandLocConfigResponse(ModuleLoader.CUIEvent cUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            
            try
            {
                this._frmSettings.SetOndemandBoundaries(cUIEvent);
            }
            
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_ERROR, e.Message.ToString());
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// After a membership change, the contacts view reloads its members and the map receives
        /// the event's GroupMemberJason payload.
        /// </summary>
        private void HandleGroupMemberModified(ModuleLoader.CUIEvent cUIEvent)
        {
            this._frmContactsGroups.UpdateGroupMembers();
            this._frmMaps.GroupMemberModified(cUIEvent.GroupMemberJason);
        }

        /// <summary>
        /// A rename refreshes the contacts group list and the settings map colour grid, and then
        /// sends MGC_GROUP_RENAME with the event to the monitor control.
        /// </summary>
        private void HandleGroupRename(ModuleLoader.CUIEvent cUIEvent)
        {
            this._frmContactsGroups.UpdateGroups();
            this._frmSettings.UpdateMapColorGrid();
            this._tgsGroup.PerformMonitorGroupAction((DravaVel.MonitorGroupActions.MGC_GROUP_RENAME), cUIEvent);
        }

        /// <summary>
        /// Only the map is updated here, from GroupMemberJason. Contacts and settings are not
        /// refreshed.
        /// </summary>
        private void HandleMultiGroupsRenamedOnMap(ModuleLoader.CUIEvent cUIEvent)
        {
            this._frmMaps.GroupMemberModified(cUIEvent.GroupMemberJason);
        }

        /// <summary>
        /// Only code "200" updates the labels. The name label takes the event's dispatcher name.
        /// The phone label is rebuilt from the cached _dispatcherMdn, normalized by the module
        /// loader, and not from any number in the event.
        /// </summary>
        private void HandleDispatcherNameChange(ModuleLoader.CUIEvent cUIEvent)
        {
            if ((cUIEvent.m_strCode == "200"))
            {
                this.lblDispatcherName.Text = cUIEvent.m_strDispatcherName;
                this.lblPhoneNo.Text = _intfModuleLoader.DisplayPhoneNumberNormalization(_dispatcherMdn,  true);
            }
        }

        /// <summary>
        /// Returns the cached dispatcher MDN. This is the same value shown in the phone label.
        /// </summary>
        public string GetDispatchersMDN()
        {
            return _dispatcherMdn;
        }

        /// <summary>
        /// Builds the timeout text for the expired command and then routes it. Most commands go to
        /// HandleTimeoutExit, which either closes the form or only warns, depending on
        /// canContinueOnTimeOut. The two map commands go to HandleTimeoutKill. Commands not listed
        /// leave the switch with no action, although the message has already been built.
        /// </summary>
        private void HandleCommandExpiry(ModuleLoader.CUIEvent cUIEvent)
        {
            string message = GetMessage(cUIEvent.commandExpired);
            switch (cUIEvent.commandExpired)
            {
                case ModuleLoader.Command.CMD_LOGIN:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_LOGOUT:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_LOGIN_MENU:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                // A presence timeout also clears the CMD_SET_PRESENCE progress entry, passing true
                // as the second argument. It then sets the presence combo box to the integer value
                // of _currentPresenceStatus. Both steps run after HandleTimeoutExit returns, which
                // may be after that method has closed the form.
                case ModuleLoader.Command.CMD_SET_PRESENCE:
                    HandleTimeoutExit(cUIEvent, message);
                    this._progressManager.StopShowingCommand(ModuleLoader.Command.CMD_SET_PRESENCE.ToString(), true);
                    this.imgCmbBoxDispatcherPresence.SelectedIndex = (int)this._currentPresenceStatus;
                    break;
                case ModuleLoader.Command.CMD_UPDATE_CONTACT_INFO:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_NAME_CHANGE:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;

                // On-demand map commands take the forced-exit path, whatever the value of
                // canContinueOnTimeOut.
                case ModuleLoader.Command.CMD_MAP_OD:
                    this.HandleTimeoutKill(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_INSTANT_PERSONAL_ALERT_REQUEST:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_MAP_OND_LOC_CONFIG:
                    this.HandleTimeoutKill(cUIEvent, message);
                    break;

                case ModuleLoader.Command.CMD_START_CALL:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_EMERGENCY_CALL_STATUS:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_MISSED_CALL:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_END_CALL:
                    this.HandleTimeoutExit(cUIEvent, message);         
                    break;
                case ModuleLoader.Command.CMD_ACCEPT_CALL:
                    this.HandleTimeoutExit(cUIEvent, message); 

                    break;
                case ModuleLoader.Command.CMD_START_EMERGENCY_CALL:
                    this.HandleTimeoutExit(cUIEvent, message); 

                    break;
                case ModuleLoader.Command.CMD_VALIDATE_MSID:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;
                case ModuleLoader.Command.CMD_TAKE_CALL:
                    this.HandleTimeoutExit(cUIEvent, message);
                    break;

                // The three TGSc query commands share one branch and handle their timeouts like
                // the other exit-path commands.
                case ModuleLoader.Command.CMD_ALL_TGSC_LIST_DETAILS:                    
                case ModuleLoader.Command.CMD_GET_TGSC_CONFIG:                 
                case ModuleLoader.Command.CMD_GET_TGSC_MODE:
                   this.HandleTimeoutExit(cUIEvent, message);
                    break;
            }
        }

        /// <summary>
        /// Ends the application at once through ForceExitApplication. No message box is shown on
        /// this path.
        /// </summary>
        private void HandleTimeoutKill(ModuleLoader.CUIEvent cUIEvent,  string message)
        {
            
            ForceExitApplication();
        }

        /// <summary>
        /// If the event may not continue after a timeout, this stops progress, sets
        /// _stopNotification, shows a modal error box titled with the application name and closes
        /// the main form. The return prevents the warning box from appearing as well. Otherwise
        /// only a warning box titled " Time Out" is shown and the form stays open.
        /// </summary>
        private void HandleTimeoutExit(ModuleLoader.CUIEvent cUIEvent, string message)
        {
            if ((!cUIEvent.canContinueOnTimeOut))
            {
                _progressManager.StopProgressNotification();
                
                // The flag is raised before the modal dialog, so it is already true while the
                // dialog waits and when Close runs.
                this._stopNotification = true;
                MessageBox.Show(message, _resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
                return;
            }
            MessageBox.Show(message, " Time Out", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Follows the same pattern as HandleTimeoutExit but depends on _isLogined. Before login, a
        /// timeout is fatal and closes the form. After login, it only shows a warning.
        /// </summary>
        private void HandleLoginTimeOut(string message)
        {
            if ((!this._isLogined))
            {
                _progressManager.StopProgressNotification();
                this._stopNotification = true;
                MessageBox.Show(message, "Time Out", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
                return;
            }
            
            MessageBox.Show(message, " Time Out", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// A change of dispatcher MDN always closes the form. This happens after the user confirms
        /// a message box owned by this form, and notifications are suppressed first.
        /// </summary>
        private void HandleDispatcherMdnChange()
        {
            this._stopNotification = true;
            MessageBox.Show(this, _resourceManager.GetString("txtMessageBoxDispatcherMdnChanged"), _resourceManager.GetString("txtMessageBoxCaptionDispatcherMdnChanged"), MessageBoxButtons.OK);
            this.Close();
        }

        /// <summary>
        /// Partial service loss shuts the client down in this order: notifications are suppressed,
        /// a logout of type PartialServiceDown is sent, progress is stopped, a message box is shown
        /// and the application is force-exited. The logout goes out before the blocking message
        /// box.
        /// </summary>
        private void HandleSetPartialServiceDown()
        {
            this._stopNotification = true;
            this.SendLogoutMessage(TypeOfLogout.PartialServiceDown);
            _progressManager.StopProgressNotification();
            MessageBox.Show(this, _resourceManager.GetString("txtPartialServiceDown"), _resourceManager.GetString("txtGenericApplicationName"));
            ForceExitApplication();
           
        }

        private void HandleNonMonitorEndCall(ModuleLoader.CUIEvent cUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    break;
            
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        private void HandleNonMonitorMissedCall(ModuleLoader.CUIEvent cUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    break;
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        private void HandleCallEnd(ModuleLoader.CUIEvent cUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    break;
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// Recording completion on "200" goes to the call control's normal handler. "112" and every
        /// other code take the failure path with an error toast and the RECORDING_NOT_SUCCESSFUL
        /// tone. They differ only in toast text, and "112" shows the disk-space message.
        /// </summary>
        private void HandleRecordedCompletedEvent(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            switch (tUIEvent.m_strCode)
            {
                case "200":
                    this._frmCallControl.HandleRecordingEndedEvent(tUIEvent);
                    break;
                case "112":
                    this._frmCallControl.HandleRecordindEndedFailure(tUIEvent);
                    this._taskbarNotifier.Show(this._resourceManager.GetString("txtToastHeaderRecordingStatus"), this._resourceManager.GetString("txtToastMsgRecordingFailedNotEnoughDiskSpace"), 500, 3000, 500, ModuleLoader.NotificationStatus.ERROR);
                    ToneHandler.Instance.PlayTone(ModuleLoader.ToneType.RECORDING_NOT_SUCCESSFUL);
                    break;
                default:
                    this._frmCallControl.HandleRecordindEndedFailure(tUIEvent);
                    this._taskbarNotifier.Show(this._resourceManager.GetString("txtToastHeaderRecordingStatus"), this._resourceManager.GetString("txtToastMsgRecordingFailedGenericMsg"), 500, 3000, 500, ModuleLoader.NotificationStatus.ERROR);
                    ToneHandler.Instance.PlayTone(ModuleLoader.ToneType.RECORDING_NOT_SUCCESSFUL);
                    break;
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// A change to a monitored group is sent to the monitor control as MGC_GROUP_RENAME, the
        /// same action HandleGroupRename uses, but contacts and settings are not refreshed.
        /// </summary>
        private void HandleMontioredGroupModified(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            this._tgsGroup.PerformMonitorGroupAction((DravaVel.MonitorGroupActions.MGC_GROUP_RENAME), tUIEvent);
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// Only the monitor control is told about the deletion. There is no selection change and no
        /// call teardown, unlike in HandleGroupDeleted.
        /// </summary>
        private void HandleMonitoredGroupDeleted(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            this._tgsGroup.PerformMonitorGroupAction((DravaVel.MonitorGroupActions.MGC_DELETE_COMPLETE), tUIEvent);
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// The conference end-call action is forwarded only for code "200". Other codes just
        /// produce the trace lines.
        /// </summary>
        private void HandleMonitoredGroupEndCall(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            switch (tUIEvent.m_strCode)
            {
                case "200":
                    this._tgsGroup.PerformMonitorGroupAction((MonitorGroupActions.MGC_CONFERENCE_END_CALL), tUIEvent);
                    break;
            
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// The conference missed-call action is forwarded only for code "200".
        /// </summary>
        private void HandleMoniotredGroupMissedCall(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            switch (tUIEvent.m_strCode)
            {
                case "200":
                    this._tgsGroup.PerformMonitorGroupAction((MonitorGroupActions.MGC_CONFERENCE_MISSED_CALL), tUIEvent);
                    break;
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// On "200" the contacts view marks the personal alert as sent, an inbound audit entry with
        /// the contact MDN is logged, and alert logs are refreshed. "400" and "412" mark it as
        /// failed. Other codes change no view.
        /// </summary>
        private void HandleOutgoingIPAEvent(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            switch (tUIEvent.m_strCode)
            {
                case "200":
                    this._frmContactsGroups.IPASentSuccessfully(tUIEvent);
                    postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_AUDIT, _intfModuleLoader.GetAuditString("MainUI", ModuleLoader.AuditType.COMMAND_TYPE_IN, ModuleLoader.Direction.IN_BOUND, (string.Format("IPA sent notification recieved for MDN: {0} ", tUIEvent.m_strContactMDN))));

                    RefreshAlertLogs();
                    break;
                case "400":
                case "412":
                    this._frmContactsGroups.IPASentFailed(tUIEvent);

                    break;
            
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }

        /// <summary>
        /// Looks up the client type for the talker's MDN in the database interface. The call
        /// control gets true only when the type is CLIENT_TYPE_MONITOR, together with the talker
        /// text.
        /// </summary>
        private void HandleTalkerInfo(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            ModuleLoader.ClientType cltype = _intfModuleLoader.GetDBInterface().GetClientType(tUIEvent.m_strContactMDN);
            this._frmCallControl.setTalkerInfo(tUIEvent.m_strTalkerInfo, cltype == ModuleLoader.ClientType.CLIENT_TYPE_MONITOR ? true : false);
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }


        /// <summary>
        /// Shows a low-priority "trying to reconnect" progress message. It uses the CMD_TAKE_CALL
        /// command name as its progress key.
        /// </summary>
        private void HandleReconnectingCallEvent(ModuleLoader.CUIEvent tUIEvent)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, ("ENTER::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
            _progressManager.ShowProgress(ModuleLoader.Command.CMD_TAKE_CALL.ToString(), this._resourceManager.GetString("txtUiCallTryingReconnect"), false,false, CommandPriority.Low);
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOGGER_INFO, (" EXIT::" + (this.GetType().FullName + ("." + MethodBase.GetCurrentMethod().Name))));
        }
    }
}
