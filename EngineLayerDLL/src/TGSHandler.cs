/*
 * Turns engine commands about TGSc lists and TGSc mode into request, response and notify exchanges
 * with a server, and turns the answers into database updates, audit entries and UI events.
 * HandleMessages is the single entry point: it routes each command to a private handler. Request
 * handlers build a request, take a fresh ID from GenerateId, record a task under that ID's string
 * form in the pending-transaction map, serialize the request and post it to transport. Response
 * handlers look the echoed ID up in that map and remove it before reporting the status code.
 * Notify handlers pass server-pushed list snapshots to HandleGenericTGScListOperation, which diffs
 * them against the database group by group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using XMLParser;
using System.IO;
using System.Runtime.Serialization;
using System.Messaging;
using Dispatcher.Exception;
using ModuleLoader;

namespace EngineLayerDLL
{
    /// <summary>
    /// Keeps two pieces of state for every method below: the engine-layer reference, used for
    /// logging, auditing, transport, database and UI access, and the pending-transaction map. A
    /// request handler adds an entry to the map and the matching response handler removes it.
    /// Because both live on the instance, a response only matches a request sent through this same
    /// handler object.
    /// </summary>
    public class TGSHandler : CHandler
    {
        /// <summary>
        /// Instance of model layer which intefaces to db.
        /// </summary>
        private EngineLayerDLL.CEngineLayer _engineLayer = null;

        /// <summary>
        /// Map of TransationId to TransactionTask objects for requests that are send to server.
        /// </summary>
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();


        /// <summary>
        /// Stores the engine layer without checking it. Almost every later call dereferences it, so
        /// a null argument only surfaces as a NullReferenceException on first use, for example on
        /// the entry log in HandleMessages.
        /// </summary>
        public TGSHandler(EngineLayerDLL.CEngineLayer cEngineLayer)
        {
            // From here on, all logging, auditing, serializing, posting and database work goes
            // through this reference.
            _engineLayer = cEngineLayer;
        }

        /// <summary>
        /// Does no setup and returns 0 unconditionally, so callers cannot tell any state from its
        /// result.
        /// </summary>
        public int InitializeTGSHandler()
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 without checking anything, so this handler reports its precondition as met in
        /// every case.
        /// </summary>
        public override int PreConditionCheck()
        {
            return 0;
        }

        /// <summary>
        /// Routes one command to its handler and returns 0 in every case, so failures show only in
        /// the log and the error dialog. Commands with no case fall through without effect. No
        /// create-list or delete-list request command is routed here. In this file those requests
        /// start only from the add-group and remove-group request handlers: the add handler creates
        /// a list when none exists, and the remove handler deletes the list when its last group is
        /// removed.
        /// </summary>
        public override int HandleMessages(ModuleLoader.Command nCommand, ref ModuleLoader.CMessage tMessage)
        {
            // Nothing separates the marker from the type name, so the text reads, for example,
            // "ENTEREngineLayerDLL.TGSHandler.HandleMessages". The request and notify handlers use
            // "ENTER::" instead.
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "ENTER" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                // This is a direct cast, not an "as" cast. A message of any other type throws
                // InvalidCastException before the switch runs, and the catch below logs it and
                // shows it in a dialog.
                CEngineLayerMessage tServiceDataMessage = (CEngineLayerMessage)tMessage;

                // Commands come in families: _REQ starts an exchange, _RESP answers a posted
                // request by transaction ID, and _NOTIFY carries a server-side state change. Each
                // case hands its handler only what that handler needs.
                switch (nCommand)
                {
                    // A config request takes no input. The handler builds the whole request from
                    // fresh state.
                    case ModuleLoader.Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ:
                        // This starts a command timer. The matching response handler stops the
                        // timer only if the echoed transaction ID is still in the map.
                        HandleGetTGScConfigReq();
                        break;

                    case ModuleLoader.Command.COMMAND_GET_TGSC_CONFIG_INFO_RESPONSE:
                        // Response handlers get only the raw message string. They deserialize it
                        // themselves through the engine layer's XML decoder.
                        HandleGetTGScConfigResponse(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_GET_TGSC_MODE_REQ:
                        // The mode request, like the config request, needs no input.
                        HandleGetTGScModeRequest();
                        break;

                    case ModuleLoader.Command.COMMAND_GET_TGSC_MODE_RESPONSE:
                        HandleGetTGScModeResponse(tServiceDataMessage.m_strMessage);
                        break;
                    case ModuleLoader.Command.COMMAND_GET_NUMBER_OF_TGSC_LIST_REQ:
                        // Asks only for a count of lists. The response fills TGScListCount on the
                        // UI event.
                        HandleGetNumOfTGScListRequest();
                        break;

                    case ModuleLoader.Command.COMMAND_GET_NUMBER_OF_TGSC_LIST_RESP:
                        HandleGetNumOfTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;
                    case ModuleLoader.Command.COMMAND_GET_NUMBER_OF_GROUPS_IN_TGSC_LIST_REQ:
                        // For this request the message string carries a TGSc list ID, not XML. The
                        // handler copies it into the request body and into the stored task.
                        HandleGetNumOfGroupsInTGScListRequest(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_GET_NUMBER_OF_GROUPS_IN_TGSC_LIST_RESP:
                        HandleGetNumOfGroupsInTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;
                    case ModuleLoader.Command.COMMAND_GET_TGSC_LIST_REQ:
                        // The message string is again a list ID. The response reports the full
                        // list, groups included.
                        HandleGetTGScListRequest(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_GET_TGSC_LIST_RESP:
                        HandleGetTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;
                    case ModuleLoader.Command.COMMAND_GET_ALL_TGSC_LIST_REQ:
                        // The response to this request writes every returned list into the
                        // database through AddAllTGSCLists.
                        HandleGetAllTGScListRequest();
                        break;

                    case ModuleLoader.Command.COMMAND_GET_ALL_TGSC_LIST_RESP:
                        HandleGetAllTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_SETTGSCMODE_REQ:
                        // The message string holds the mode as digits and is parsed with
                        // int.Parse. For example, "1" becomes mode 1.
                        HandleSetTGScModeRequest(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_SETTGSCMODE_RESP:
                        HandleSetTGScModeResponse(tServiceDataMessage.m_strMessage);
                        break;
                    case ModuleLoader.Command.COMMAND_SETTGSCMODE_NOTIFY:
                        // The mode notify writes an audit entry for modes 0 and 1 and reports the
                        // mode to the UI.
                        HandleSetTGScModeNotify(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_CREATE_NEW_TGSC_LIST_RESP:
                        HandleCreateNewTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_CREATE_NEW_TGSC_LIST_NOTIFY:
                        // The create notify also updates camped-in state in the database after
                        // syncing the list.
                        HandleCreateNewTGScListNotify(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_DELETE_TGSC_LIST_RESP:
                        HandleDeleteTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_DELETE_TGSC_LIST_NOTIFY:
                        // The delete notify syncs the list as holding no groups.
                        HandleDeleteTGScListNotify(tServiceDataMessage.m_strMessage);
                        break;
                    case ModuleLoader.Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_REQ:
                        // The whole message is passed, not just the string, because the handler
                        // reads PositionIndex and Priority from the CEngineLayerTGSMessage
                        // subtype.
                        HandleAddGroupToTGScListRequest(tServiceDataMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_RESP:
                        HandleAddGroupToTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_NOTIFY:
                        HandleAddGroupToTGScListNotify(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_REQ:
                        // The whole message is passed for the same reason: the group is looked up
                        // by PositionIndex and its priority is replaced by the requested one.
                        HandleUpdateGroupInTGScListRequest(tServiceDataMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_RESP:
                        HandleUpdateGroupInTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_NOTIFY:
                        HandleUpdateGroupInTGScListNotify(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_REQ:
                        // Only PositionIndex is read from the message. The group's stored priority
                        // is sent as it stands.
                        HandleRemoveGroupsFromTGScListRequest(tServiceDataMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_RESP:
                        HandleRemoveGroupsFromTGScListResponse(tServiceDataMessage.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_NOTIFY:
                        HandleRemoveGroupsFromTGScListNotify(tServiceDataMessage.m_strMessage);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes to the error log before the
                // user sees the shorter message.
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                // Shows the exception modally. This blocks the calling thread until the dialog is
                // dismissed.
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }

            // Runs after the try/catch, so the exit marker is logged whether or not a handler
            // threw.
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "EXIT" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Returning 0 here says nothing about whether the command succeeded.
            return 0;
        }

        #region Remove Group From TGSC List
        /// <summary>
        /// Has no try/catch of its own, so a bad message body or a failed parse throws back into
        /// HandleMessages, whose catch logs it and shows the dialog. The notify is not matched
        /// against the pending-transaction map. On "200" it builds a complete list from the
        /// server's snapshot and lets the generic sync work out which groups left. For other codes
        /// it sends one UI event with the server's description.
        /// </summary>
        private void HandleRemoveGroupsFromTGScListNotify(String msgBody)
        {
            //Entering the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // The event is built up front but sent only in the non-success branches. On success,
            // the generic sync raises its own per-group events instead.
            TGSEvent tGSEvent = new TGSEvent();
            tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_REMOVE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
            // Check the status of the notify.
            RemoveGroupsFromTGScListNotify removeGroupsFromTGScListNotification = _engineLayer.m_DispatchXMLDecoder.Deserialize<RemoveGroupsFromTGScListNotify>(msgBody);
            // Code is compared by its string form, so only an exact text match such as "200" takes
            // the success branch. Any other text, including "0200", takes the default branch.
            switch (removeGroupsFromTGScListNotification.Body.Status.Code.ToString())
            {
                case "200": //Successful
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "REMOVE GROUP FROM A TGSC LIST NOTIFY. FETCHED SUCCESFULLY.");
                    // Converts the server snapshot into the database shape. For example, a
                    // GroupInfo of one entry with GroupID "g1" and Priority "3" becomes one
                    // CDBMonitorGroupMessage with CDEGroupID "g1" and Priority 3. int.Parse throws
                    // FormatException on a non-numeric priority such as "", and a null GroupInfo
                    // makes ToList throw ArgumentNullException.
                    TgscList tgscTgscListUpdate = new TgscList
                    {
                        TGScListID = removeGroupsFromTGScListNotification.Body.TGScList.TGScListId,
                        TGScListGroupCount = removeGroupsFromTGScListNotification.Body.TGScList.GroupCount,
                        TGScListIsActive = removeGroupsFromTGScListNotification.Body.TGScList.IsActive,
                        TGScListMonitoredGroups = removeGroupsFromTGScListNotification.Body.TGScList.GroupInfo.ToList<TGScGroup>().Select(
                            groupInfo => { return new CDBMonitorGroupMessage { CDEGroupID = groupInfo.GroupID, Priority = int.Parse(groupInfo.Priority) }; }).ToList<CDBMonitorGroupMessage>()
                    };

                    // Diffs this snapshot against the database and raises one UI event per changed
                    // group, so no single event is sent from this branch.
                    HandleGenericTGScListOperation(tgscTgscListUpdate);
                    break;

                case "1118": // Failure. Description will have the the reason for failure.
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + removeGroupsFromTGScListNotification.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                    tGSEvent.m_sDescription = removeGroupsFromTGScListNotification.Body.Status.Description;
                    _engineLayer.SendUINotification(tGSEvent);
                    break;
                // The default branch behaves like the failure branch: any code other than "200"
                // reaches the UI with its description.
                default:
                    tGSEvent.m_sDescription = removeGroupsFromTGScListNotification.Body.Status.Description;
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + removeGroupsFromTGScListNotification.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                    tGSEvent.m_sDescription = removeGroupsFromTGScListNotification.Body.Status.Description;
                    _engineLayer.SendUINotification(tGSEvent);
                    break;
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Matches the server's acknowledgement to a pending remove request. The audit entry is
        /// written before the lookup, so even an unknown ID leaves an audit record. Convert.ToInt64
        /// throws FormatException for a non-numeric ID, and the local catch logs only the message
        /// text, with no dialog. An unknown ID is logged and no UI event is sent.
        /// </summary>
        private void HandleRemoveGroupsFromTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "REMOVE GROUP FROM TGSC LIST RESPONSE.");
                RemoveGroupsFromTGScListResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<RemoveGroupsFromTGScListResp>(msgBody);
                // The server echoes the ID it was sent, and that string is the map key.
                string sTransactionID = responseMessage.Header.TransactionID;
                //Audit response
                _engineLayer.postAuditMessage("UPDATEGROUPINTGSCLIST", "REMOVE GROUP FROM TGSC LIST RESPONSE. Code :" + responseMessage.Body.Status.Code, Convert.ToInt64(sTransactionID));

                CTransactionTask tTransactionTask = null;
                // A missing key gives null here instead of a KeyNotFoundException from the
                // indexer.
                tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                // This branch covers a reply with no pending request, for example a second reply
                // for an ID already removed below.
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "TransactionID:" + sTransactionID.ToString() + " TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    TGSEvent tGSEvent = new TGSEvent();
                    tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_REMOVE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                    // Removed before the status is handled, so a repeated reply with the same ID
                    // takes the "does not exist" branch.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // The code is stored as text so the UI can compare it the same way the switch
                    // does.
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    // "202" only logs that the operation is in progress. The actual list change
                    // arrives later as a notify. Any other code attaches the server's description
                    // to the event.
                    switch (responseMessage.Body.Status.Code.ToString())
                    {
                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED REMOVE GROUP FROM TGSC LIST RESPONSE: DELETE TGSC LIST IN PROGRESS.");
                            break;

                        default:

                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            break;
                    }
                    // Sent once after the switch, for every code, so the UI always hears about a
                    // matched response.
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "REMOVE GROUP FROM TGSC LIST RESPONSE FAILED : ", ex.Message);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Removes the group at the given position from the active list. If that group is the
        /// list's only member, it deletes the whole list instead of sending a remove. The "as" cast
        /// gives null for a message of another type. The PositionIndex read then throws
        /// NullReferenceException, which the catch logs while writing an audit entry with
        /// transaction ID 0.
        /// </summary>
        private void HandleRemoveGroupsFromTGScListRequest(CEngineLayerMessage engineLayerTGSMessage)
        {
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REMOVE GROUP FROM TGSCLIST TGSc LISTS REQUEST.");
                // Reading PositionIndex through this reference assumes HandleMessages passed a
                // CEngineLayerTGSMessage.
                CEngineLayerTGSMessage tTGSEngineLayerMessage = engineLayerTGSMessage as CEngineLayerTGSMessage;
                // Header and Body are written into directly below, so a freshly constructed
                // request must already hold both.
                RemoveGroupsFromTGScListReq removeGroupFromTGScListReq = new RemoveGroupsFromTGScListReq();

                //<Header>
                removeGroupFromTGScListReq.Header.Event = "remove_grps_from_tgsc_list_req";

                // The long ID is sent as text and used as the map key, for example 12345 as
                // "12345". A response is matched only by that exact string.
                long iTransactionID = _engineLayer.GenerateId();
                removeGroupFromTGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>

                removeGroupFromTGScListReq.Version = "1.0";

                //Get details from the tgsclist monitored group
                TgscList activeTGSClist = _engineLayer.ModuleLoader.GetDBInterface().GetActiveTGSClistDetails();
                //fetch the details of the group at the position index
                CDBMonitorGroupMessage GetGroupDetailsMessage = new CDBMonitorGroupMessage();
                // Fills the group details in place through the ref parameter, from the
                // monitored-group slot the UI refers to by index.
                _engineLayer.ModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(tTGSEngineLayerMessage.PositionIndex, ref GetGroupDetailsMessage);

                //<Body>
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_REQ };
                //<Send delete tgscLists command if the group to be removed is the last group>
                if (_engineLayer.ModuleLoader.GetDBInterface().GetActiveTGSClistDetails().TGScListMonitoredGroups.Count == 1)
                {
                    // Describes the list to delete. Only TGScListID is read by
                    // HandleDeleteTGScListRequest. The group and name are carried on the object
                    // but are not sent.
                    TgscList deleteDispatcherList = new TgscList
                    {
                        TGScListGroupCount = 1,
                        TGScListID = activeTGSClist.TGScListID,
                        TGScListMonitoredGroups = new List<CDBMonitorGroupMessage> { GetGroupDetailsMessage },
                        TGScListName = "DispatcherList"
                    };
                    //TransactionId will be different since Deletion of tgsclist is an independent and seperate event
                    CEngineLayerTGSMessage tgscEngineLayer = new CEngineLayerTGSMessage { m_nTransactionID = iTransactionID, TGScList = deleteDispatcherList };
                    // The delete handler takes its own fresh ID from GenerateId, registers its own
                    // task and posts its own request. It does not read the m_nTransactionID set
                    // just above.
                    this.HandleDeleteTGScListRequest(tgscEngineLayer);
                }
                else
                {
                    // The remove request names the active list and exactly one group, with the
                    // group's stored priority converted to text.
                    removeGroupFromTGScListReq.Body.TGScListId = activeTGSClist.TGScListID;
                    removeGroupFromTGScListReq.Body.GroupsCount = 1;
                    // The priority goes out as int.ToString(), for example 3 as "3". Notify
                    // handlers parse it back with int.Parse.
                    removeGroupFromTGScListReq.Body.GroupInfo = new TGScGroup[] { new TGScGroup { Priority = GetGroupDetailsMessage.Priority.ToString(), GroupID = GetGroupDetailsMessage.CDEGroupID } };
                    //Audit request
                    _engineLayer.postAuditMessage("UPDATEGROUPINTGSCLIST", "REQUEST TO REMOVE GROUP FROM TGSC LIST.", iTransactionID);

                    // The command is passed alongside the object, so the serializer knows which
                    // request it is encoding.
                    byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<RemoveGroupsFromTGScListReq>(removeGroupFromTGScListReq, Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_REQ);
                    // The transaction ID travels with the bytes so the transport layer can report
                    // against the same ID the response will echo.
                    _engineLayer.postTransportNotification(Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_REQ, messageEvent, iTransactionID);
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "REMOVE GROUP FROM TGSCLIST REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                }
                //</Body>
                m_mapOfTransactionIDtoTask[removeGroupFromTGScListReq.Header.TransactionID] = tTGSTranscationTask;
            }
            catch (Exception ex)
            {
                // Failures are logged at ENTRY level with the full exception text. The audit entry
                // uses ID 0 because the real ID may not have been generated yet.
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REMOVE GROUP FROM TGSCLIST REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("UPDATEGROUPINTGSCLIST", "REMOVE GROUP FROM TGSc LISTS REQUEST FAILED.", 0);
            }
            // The only explicit enter/exit markers in this method are at its end. The start of the
            // method logs a plain request line inside the try.
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Update Group in TGSC List
        /// <summary>
        /// Unlike the remove notify, this one has its own try/catch, which logs the exception and
        /// shows it in a dialog. It also copies the status code onto the event before branching, so
        /// failure events carry the server's code. On "200" the full list snapshot goes to the
        /// generic sync, which raises the per-group update event.
        /// </summary>
        private void HandleUpdateGroupInTGScListNotify(String msgBody)
        {
            //Entering the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_UPDATE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                // Check the status of the notify.
                UpdateGroupToTGScListNotify updateGroupToTGScListNotification = _engineLayer.m_DispatchXMLDecoder.Deserialize<UpdateGroupToTGScListNotify>(msgBody);
                // Set before the switch, so both failure branches send the code as well as the
                // description.
                tGSEvent.m_strCode = updateGroupToTGScListNotification.Body.Status.Code.ToString();
                switch (updateGroupToTGScListNotification.Body.Status.Code.ToString())
                {
                    case "200": //Successful
                        _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "UPDATE GROUP IN A TGSC LIST NOTIFY. FETCHED SUCCESFULLY.");
                        // Same conversion as in the other notifies. A non-numeric priority makes
                        // int.Parse throw FormatException, which the catch below reports.
                        TgscList tgscTgscListUpdate = new TgscList
                        {
                            TGScListID = updateGroupToTGScListNotification.Body.TGScList.TGScListId,
                            TGScListGroupCount = updateGroupToTGScListNotification.Body.TGScList.GroupCount,
                            TGScListIsActive = updateGroupToTGScListNotification.Body.TGScList.IsActive,
                            TGScListMonitoredGroups = updateGroupToTGScListNotification.Body.TGScList.GroupInfo.ToList<TGScGroup>().Select(
                                groupInfo => { return new CDBMonitorGroupMessage { CDEGroupID = groupInfo.GroupID, Priority = int.Parse(groupInfo.Priority) }; }).ToList<CDBMonitorGroupMessage>()
                        };

                        // The sync compares priorities against the database and raises an update
                        // event for each group whose priority changed.
                        HandleGenericTGScListOperation(tgscTgscListUpdate);
                        break;

                    case "1118": // Failure. Description will have the the reason for failure.
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + updateGroupToTGScListNotification.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                        tGSEvent.m_sDescription = updateGroupToTGScListNotification.Body.Status.Description;
                        _engineLayer.SendUINotification(tGSEvent);
                        break;
                    // Matches the "1118" branch: log, attach the description, notify the UI.
                    default:
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + updateGroupToTGScListNotification.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                        tGSEvent.m_sDescription = updateGroupToTGScListNotification.Body.Status.Description;
                        _engineLayer.SendUINotification(tGSEvent);
                        break;
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Handles the acknowledgement of an update request. Unlike the other response handlers, it
        /// removes the map entry before checking it. Dictionary.Remove on a missing key just
        /// returns false, so the order causes no error. Both switch branches send the event, so a
        /// matched reply always reaches the UI.
        /// </summary>
        private void HandleUpdateGroupInTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "UPDATE TGSC LIST RESPONSE.");
                UpdateGroupToTGScListResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<UpdateGroupToTGScListResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                //Audit response
                _engineLayer.postAuditMessage("UPDATEGROUPINTGSCLIST", "UPDATE TGSC LIST RESPONSE. Code :" + responseMessage.Body.Status.Code, Convert.ToInt64(sTransactionID));

                CTransactionTask tTransactionTask = null;
                // Gives null when no request with this ID is pending.
                tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                // Clears the entry whether or not it existed, so a later reply with the same ID is
                // treated as unknown.
                m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "TransactionID:" + sTransactionID.ToString() + " TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    TGSEvent tGSEvent = new TGSEvent();
                    tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_UPDATE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    // "202" sends the event with the code only. Any other code also carries the
                    // server's description.
                    switch (responseMessage.Body.Status.Code.ToString())
                    {

                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED UPDATE TGSC LIST RESPONSE: UPDATE GROUP IN TGSC LIST IN PROGRESS.");
                            _engineLayer.SendUINotification(tGSEvent);
                            break;

                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            _engineLayer.SendUINotification(tGSEvent);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "UPDATE RESPONSE FAILED : ", ex.Message);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Changes one group's priority in the active list. It loads the group at PositionIndex
        /// from the database, overrides its priority with the requested one and sends a
        /// single-group update. The task is registered before the request is serialized and posted,
        /// so a reply that arrives quickly still finds its entry. An invalid message type fails on
        /// the PositionIndex read and is audited with ID 0.
        /// </summary>
        private void HandleUpdateGroupInTGScListRequest(CEngineLayerMessage engineLayerTGSMessage)
        {
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " UPDATE GROUP TO TGSCLIST TGSc LISTS REQUEST.");
                CEngineLayerTGSMessage tTGSEngineLayerMessage = engineLayerTGSMessage as CEngineLayerTGSMessage;
                UpdateGroupToTGScListReq UpdateGroupFromTGScListReq = new UpdateGroupToTGScListReq();

                //<Header>
                UpdateGroupFromTGScListReq.Header.Event = "update_grps_in_tgsc_list_req";
                // A fresh ID for each request. Its string form is both the header value and the
                // map key.
                long iTransactionID = _engineLayer.GenerateId();
                UpdateGroupFromTGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>

                UpdateGroupFromTGScListReq.Version = "1.0";
                //fetch the details of the group at the position index
                CDBMonitorGroupMessage GetGroupDetailsMessage = new CDBMonitorGroupMessage();
                // Only the group ID from this lookup is used as it stands. The priority is
                // replaced on the next line.
                _engineLayer.ModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(tTGSEngineLayerMessage.PositionIndex, ref GetGroupDetailsMessage);
                // The requested priority replaces the stored one before sending. The database
                // keeps the old value until the update notify is synced.
                GetGroupDetailsMessage.Priority = tTGSEngineLayerMessage.Priority;
                //<Body>
                UpdateGroupFromTGScListReq.Body.TGScListId = _engineLayer.ModuleLoader.GetDBInterface().GetActiveTGSClistDetails().TGScListID;
                // Always exactly one group per update request.
                UpdateGroupFromTGScListReq.Body.GroupsCount = 1;
                // The priority sent is the requested one, converted with ToString.
                UpdateGroupFromTGScListReq.Body.GroupInfo = new TGScGroup[] { new TGScGroup { GroupID = GetGroupDetailsMessage.CDEGroupID, Priority = GetGroupDetailsMessage.Priority.ToString() } };
                //Audit request
                _engineLayer.postAuditMessage("UPDATEGROUPINTGSCLIST", "REQUEST TO UPDATE GROUP TO TGSC LIST.", iTransactionID);
                // The task records which command the ID belongs to. The update response handler
                // checks only that an entry exists, not its type.
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_REQ };
                // An indexer assignment, not Add, so a repeated ID replaces the earlier task
                // instead of throwing.
                m_mapOfTransactionIDtoTask[UpdateGroupFromTGScListReq.Header.TransactionID] = tTGSTranscationTask;
                // Serialization happens after registration. If it throws, the catch below logs and
                // audits the failure.
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<UpdateGroupToTGScListReq>(UpdateGroupFromTGScListReq, Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "UPDATE GROUP TO TGSCLIST REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                //</Body>
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " UPDATE GROUP TO TGSCLIST REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("UPDATEGROUPINTGSCLIST", "UPDATE GROUP IN TGSc LISTS REQUEST FAILED.", 0);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Add Group To TGSC List
        /// <summary>
        /// Handles the server's notice that a group was added. Unlike the remove and update
        /// notifies, it reads the transaction ID for logging and auditing but does not consult the
        /// map. On "200" it audits success and syncs the full list. The failure branch sets the
        /// code to the literal "1118", while the default branch copies the server's code.
        /// </summary>
        private void HandleAddGroupToTGScListNotify(String msgBody)
        {
            //Entering the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_ADD_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                AddGroupToTGScListNotify addGroupToTGScListNotification = _engineLayer.m_DispatchXMLDecoder.Deserialize<AddGroupToTGScListNotify>(msgBody);

                //Audit response
                string sTransactionID = addGroupToTGScListNotification.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, sTransactionID, "ADD GROUP TO TGSC LIST NOTIFY.");
                // Convert.ToInt64 gives 0 for a null ID, throws FormatException for non-numeric
                // text and throws OverflowException beyond the long range. Both exceptions go to
                // the catch below.
                long iTransactionID = Convert.ToInt64(sTransactionID);

                // Check the status of the notify.
                switch (addGroupToTGScListNotification.Body.Status.Code.ToString())
                {
                    case "200": //Successful
                        _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "ADD GROUP TO TGSC LIST NOTIFY. FETCHED SUCCESFULLY.");
                        // The audit is written only for success here. The failure branches write
                        // their own audit entries with the description.
                        _engineLayer.postAuditMessage("ADDGROUPTOTGSCLIST", "ADD GROUP TO TGSC LIST NOTIFY: Code:" + addGroupToTGScListNotification.Body.Status.Code, iTransactionID);

                        // Converts the snapshot. The whole list, not just the added group, goes to
                        // the sync, which finds new groups by comparing it with the database.
                        TgscList tgscTgscListUpdate = new TgscList
                        {
                            TGScListID = addGroupToTGScListNotification.Body.TGScList.TGScListId,
                            TGScListGroupCount = addGroupToTGScListNotification.Body.TGScList.GroupCount,
                            TGScListIsActive = addGroupToTGScListNotification.Body.TGScList.IsActive,
                            TGScListMonitoredGroups = addGroupToTGScListNotification.Body.TGScList.GroupInfo.ToList<TGScGroup>().Select(
                                groupInfo => { return new CDBMonitorGroupMessage { CDEGroupID = groupInfo.GroupID, Priority = int.Parse(groupInfo.Priority) }; }).ToList<CDBMonitorGroupMessage>()
                        };
                        // The sync raises the add event for each new group, with its position
                        // index and priority.
                        HandleGenericTGScListOperation(tgscTgscListUpdate);
                        break;

                    case "1118": // Failure. Description will have the the reason for failure.
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + addGroupToTGScListNotification.Body.Status.Description + "ADD GROUP TO TGSC LIST RESPONSE. FETCHED FAILED.");
                        _engineLayer.postAuditMessage("ADDGROUPTOTGSCLIST", "ADD GROUP TO TGSC LIST NOTIFY FAILED. ErrorDescription :" + addGroupToTGScListNotification.Body.Status.Description, iTransactionID);
                        // Gives the same string as the literal itself.
                        tGSEvent.m_strCode = "1118".ToString();
                        tGSEvent.m_sDescription = addGroupToTGScListNotification.Body.Status.Description;
                        _engineLayer.SendUINotification(tGSEvent);
                        break;
                    default:
                        tGSEvent.m_sDescription = addGroupToTGScListNotification.Body.Status.Description;
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + addGroupToTGScListNotification.Body.Status.Description + "ADD GROUP TO TGSC LIST RESPONSE. FETCHED FAILED.");
                        _engineLayer.postAuditMessage("ADDGROUPTOTGSCLIST", "ADD GROUP TO TGSC LIST NOTIFY FAILED. ErrorDescription :" + addGroupToTGScListNotification.Body.Status.Description, iTransactionID);
                        // The default branch sends the server's actual code, not a fixed one.
                        tGSEvent.m_strCode = addGroupToTGScListNotification.Body.Status.Code.ToString();
                        _engineLayer.SendUINotification(tGSEvent);
                        break;
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Handles the acknowledgement of an add request. The map value is cast to
        /// TGSTransactionTask. The add request registers that subtype, but an entry of the plain
        /// base type under this ID would throw InvalidCastException, which the catch logs by
        /// message. Audit, lookup, removal and status handling follow the other response handlers.
        /// </summary>
        private void HandleAddGroupToTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "ADD GROUP TO TGSCLIST RESPONSE.");
                AddGroupToTGScListResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<AddGroupToTGScListResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                //Audit response
                _engineLayer.postAuditMessage("ADDGROUPTOTGSCLIST", "ADD GROUP TO TGSCLIST RESPONSE. Code :" + responseMessage.Body.Status.Code, Convert.ToInt64(sTransactionID));

                TGSTransactionTask tTransactionTask = null;
                // The cast applies to null as well, which yields null and leads to the "does not
                // exist" branch.
                tTransactionTask = (TGSTransactionTask)(m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null);
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "TransactionID:" + sTransactionID.ToString() + " TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    TGSEvent tGSEvent = new TGSEvent();
                    tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_ADD_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                    // Set before the switch, so the UI always gets the code, whichever branch
                    // runs.
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    // Removed once the reply is matched, so a duplicate reply with the same ID is
                    // logged as unknown.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // "202" logs that the add is in progress. Any other code attaches the server's
                    // description to the event.
                    switch (responseMessage.Body.Status.Code.ToString())
                    {

                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED ADD GROUP TO TGSCLIST RESPONSE: ADD GROUP TO TGSCLIST IN PROGRESS.");
                            _engineLayer.SendUINotification(tGSEvent);
                            break;

                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            break;
                    }
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "ADD GROUP TO TGSCLIST RESPONSE FAILED : ", ex.Message);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Adds the group at PositionIndex, with the requested priority, to the active list. If the
        /// database holds no TGSc lists at all, it creates a new active list containing only that
        /// group, through HandleCreateNewTGScListRequest. The task records the group details. An
        /// invalid message type fails on the PositionIndex read and is audited with ID 0.
        /// </summary>
        private void HandleAddGroupToTGScListRequest(CEngineLayerMessage engineLayerTGSMessage)
        {
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " ADD GROUP TO TGSCLIST TGSc LISTS REQUEST.");
                // A null here, from a message of another type, throws on the first PositionIndex
                // read inside the try.
                CEngineLayerTGSMessage tTGSEngineLayerMessage = engineLayerTGSMessage as CEngineLayerTGSMessage;
                AddGroupToTGScListReq addGroupToTGScListReq = new AddGroupToTGScListReq();

                //<Header>
                addGroupToTGScListReq.Header.Event = "add_grps_to_tgsc_list_req";
                // This ID is used for the add request. In the create branch,
                // HandleCreateNewTGScListRequest takes its own ID.
                long iTransactionID = _engineLayer.GenerateId();
                addGroupToTGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>

                addGroupToTGScListReq.Version = "1.0";
                // get the current active list
                TgscList activeTGSClist = _engineLayer.ModuleLoader.GetDBInterface().GetActiveTGSClistDetails();
                //<Body>
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_REQ };
                //fetch the details of the group at the position index
                CDBMonitorGroupMessage GetGroupDetailsMessage = new CDBMonitorGroupMessage();
                // Loads the group at the UI's position index. Its priority is replaced on the next
                // line.
                _engineLayer.ModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(tTGSEngineLayerMessage.PositionIndex, ref GetGroupDetailsMessage);
                // The requested priority wins over the stored one, both in the create branch and
                // in the add branch.
                GetGroupDetailsMessage.Priority = tTGSEngineLayerMessage.Priority;
                //store the details of the group to be added in the transaction task
                tTGSTranscationTask.TGScList.TGScListMonitoredGroups = new List<CDBMonitorGroupMessage>() { GetGroupDetailsMessage };
                //<Send add tgscLists command if the tgscLists is not present in the DB>
                if (_engineLayer.ModuleLoader.GetDBInterface().GetTGSCListCount() == 0)
                {
                    // The new list holds one group and is marked active, with a value of 1. No
                    // list ID is set, and the create request sends none.
                    TgscList addDispatcherList = new TgscList
                    {
                        TGScListGroupCount = 1,
                        TGScListIsActive = 1,
                        TGScListMonitoredGroups = new List<CDBMonitorGroupMessage> { GetGroupDetailsMessage },
                        TGScListName = "DispatcherList"
                    };
                    // Only TGScList is set. HandleCreateNewTGScListRequest reads the name, count,
                    // active flag and groups from it.
                    CEngineLayerTGSMessage tgscEngineLayer = new CEngineLayerTGSMessage { TGScList = addDispatcherList };
                    // Takes its own transaction ID and registers its own task. The create reply
                    // and notify are then reported to the UI as the add-group event.
                    HandleCreateNewTGScListRequest(tgscEngineLayer);
                }
                else //<Send the add group to dispatcher List with the same tgsc id >
                {
                    // Records which list the group is going into, so the task matches the request
                    // body.
                    tTGSTranscationTask.TGScList.TGScListID = activeTGSClist.TGScListID;
                    addGroupToTGScListReq.Body.TGScListId = activeTGSClist.TGScListID;
                    // Always exactly one group per add request.
                    addGroupToTGScListReq.Body.GroupsCount = 1;
                    addGroupToTGScListReq.Body.GroupInfo = new TGScGroup[] { new TGScGroup { GroupID = GetGroupDetailsMessage.CDEGroupID, Priority = GetGroupDetailsMessage.Priority.ToString() } };
                    //Audit request
                    _engineLayer.postAuditMessage("ADDGROUPTOTGSCLIST", "REQUEST TO ADD GROUP TO TGSC LIST.", iTransactionID);

                    // Serialized with the add command, so the transport layer and the later reply
                    // use the same command family.
                    byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<AddGroupToTGScListReq>(addGroupToTGScListReq, Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_REQ);
                    // Posted with the same ID the task is stored under.
                    _engineLayer.postTransportNotification(Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_REQ, messageEvent, iTransactionID);
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "ADD GROUP TO TGSCLIST REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                }
                //</Body>
                m_mapOfTransactionIDtoTask[addGroupToTGScListReq.Header.TransactionID] = tTGSTranscationTask;
            }
            catch (Exception ex)
            {
                // Logged at ENTRY level with the full exception text. The audit entry uses ID 0.
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " ADD GROUP TO TGSCLIST REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("ADDGROUPTOTGSCLIST", "ADD A TGSc LISTS REQUEST FAILED.", 0);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Delete TGSC List
        /// <summary>
        /// Handles the server's notice that a list was deleted. On "200" it syncs the deleted
        /// list's ID with an empty group list, so the comparison sees a list with no monitored
        /// groups. The failure branches only log. One UI event is sent after the switch for every
        /// code, carrying the code and, on failure, the description.
        /// </summary>
        private void HandleDeleteTGScListNotify(String msgBody)
        {
            //Entering the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_DELETE_TGSC_LIST_NOTIFICATION_RECEIVED;
                // Check the status of the notify.
                DeleteTGScListNotify deleteTgscListNotification = _engineLayer.m_DispatchXMLDecoder.Deserialize<DeleteTGScListNotify>(msgBody);

                switch (deleteTgscListNotification.Body.Status.Code.ToString())
                {
                    case "200": //Successful
                        _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "DELETE TGSC LIST NOTIFY. FETCHED SUCCESFULLY.");
                        // Writes into the event's own TGSCList, so the same object synced below is
                        // also the one the UI receives.
                        tGSEvent.TGSCList.TGScListID = deleteTgscListNotification.Body.TGScList.TGScListId;
                        // An empty list, not null, so the sync's comparisons get a valid
                        // collection holding no groups.
                        tGSEvent.TGSCList.TGScListMonitoredGroups = new List<CDBMonitorGroupMessage>();
                        // The sync ends by checking for an empty list. That check can switch TGSc
                        // mode off through a set-mode request.
                        HandleGenericTGScListOperation(tGSEvent.TGSCList);
                        break;

                    // No UI event is sent here. The shared send after the switch covers every
                    // code.
                    case "1118": // Failure. Description will have the the reason for failure.
                        tGSEvent.m_sDescription = deleteTgscListNotification.Body.Status.Description;
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + deleteTgscListNotification.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                        break;
                    default:
                        tGSEvent.m_sDescription = deleteTgscListNotification.Body.Status.Description;
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + deleteTgscListNotification.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                        break;
                }
                // Set after the switch for every code, success included.
                tGSEvent.m_strCode = deleteTgscListNotification.Body.Status.Code.ToString();
                // Sent exactly once per notify.
                _engineLayer.SendUINotification(tGSEvent);
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Handles the acknowledgement of a delete request. It writes an audit entry, matches and
        /// removes the pending entry, and logs "202". It sends no UI event for any code; the UI
        /// learns of the deletion from the delete notify. An unknown ID is only logged, and
        /// exceptions are logged by message.
        /// </summary>
        private void HandleDeleteTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "DELETE TGSC LIST RESPONSE.");
                DeleteTGScListResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<DeleteTGScListResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                //Audit response
                _engineLayer.postAuditMessage("DELETETGSCLIST", "DELETE TGSC LIST RESPONSE. Code :" + responseMessage.Body.Status.Code, Convert.ToInt64(sTransactionID));

                CTransactionTask tTransactionTask = null;
                tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "TransactionID:" + sTransactionID.ToString() + " TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // Only "202" is handled. Other codes are audited above but take no further
                    // action.
                    switch (responseMessage.Body.Status.Code.ToString())
                    {

                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED DELETE TGSC LIST RESPONSE: DELETE TGSC LIST IN PROGRESS.");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "SSET TGSCMODE RESPONSE FAILED : ", ex.Message);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Asks the server to delete the list whose ID is in the message's TGScList. In this file
        /// it is called from the remove-group request handler when the last group goes. It takes
        /// its own transaction ID instead of the caller's and registers the task before posting. A
        /// missing TGScList or a message of another type throws, and the catch audits the failure
        /// with ID 0.
        /// </summary>
        private void HandleDeleteTGScListRequest(CEngineLayerMessage engineLayerTGSMessage)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " DELETE A TGSc LISTS REQUEST.");
                CEngineLayerTGSMessage tTGSEngineLayerMessage = engineLayerTGSMessage as CEngineLayerTGSMessage;
                DeleteTGScListReq deleteTGScListReq = new DeleteTGScListReq();

                //<Header>
                deleteTGScListReq.Header.Event = "delete_tgsc_list_req";
                // A fresh ID. Any m_nTransactionID on the incoming message is not used.
                long iTransactionID = _engineLayer.GenerateId();
                deleteTGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>

                deleteTGScListReq.Version = "1.0";

                //<Body>
                deleteTGScListReq.Body.TGScListId = tTGSEngineLayerMessage.TGScList.TGScListID;
                //Audit request
                _engineLayer.postAuditMessage("DELETETGSCLIST", "REQUEST TO DELETE A TGSC LIST.", iTransactionID);
                // Registered before posting, so the reply can be matched even if it arrives at
                // once.
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_DELETE_TGSC_LIST_REQ };
                m_mapOfTransactionIDtoTask[deleteTGScListReq.Header.TransactionID] = tTGSTranscationTask;
                // The command given to the serializer matches the one given to transport below.
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<DeleteTGScListReq>(deleteTGScListReq, Command.COMMAND_DELETE_TGSC_LIST_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_DELETE_TGSC_LIST_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "DELETE A TGSc LISTS REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                //</Body>
            }
            catch (Exception ex)
            {
                // The log text names no operation, only "REQUEST FAILED", followed by the
                // exception.
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "  REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("DELETETGSCLIST", "DELETE A TGSc LISTS REQUEST FAILED.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Create New TGSC List
        /// <summary>
        /// Handles the server's notice that a list was created. It has no try/catch, so failures
        /// propagate to HandleMessages' catch and dialog. It reports as the add-group event,
        /// because in this file a list is created only when the first group is added. On "200" it
        /// fills the event from the first group, syncs the list and updates camped-in state. One UI
        /// event is sent after the switch for every code.
        /// </summary>
        private void HandleCreateNewTGScListNotify(string msgBody)
        {
            //Entering the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            TGSEvent tGSEvent = new TGSEvent();
            // The add-group event, not a create event, so the UI treats the new list as its first
            // group being added.
            tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_ADD_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
            // Check the status of the notify.
            CreateTGScListNotify createSelectedTgscListNotification = _engineLayer.m_DispatchXMLDecoder.Deserialize<CreateTGScListNotify>(msgBody);
            switch (createSelectedTgscListNotification.Body.Status.Code.ToString())
            {
                case "200": //Successful
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "GCREATE TGSCLIST NOTIFY. SUCCESFULLY.");
                    // Stored on the event so the UI gets the created list, and the same object is
                    // handed to the sync below.
                    tGSEvent.TGSCList = new TgscList
                    {
                        TGScListID = createSelectedTgscListNotification.Body.TGScList.TGScListId,
                        TGScListGroupCount = createSelectedTgscListNotification.Body.TGScList.GroupCount,
                        TGScListIsActive = createSelectedTgscListNotification.Body.TGScList.IsActive,
                        TGScListMonitoredGroups = createSelectedTgscListNotification.Body.TGScList.GroupInfo.ToList<TGScGroup>().Select(
                            groupinfo => { return new CDBMonitorGroupMessage { Priority = int.Parse(groupinfo.Priority), CDEGroupID = groupinfo.GroupID }; }).ToList<CDBMonitorGroupMessage>()
                    };
                    // Only the first group is used for the position index and priority. A snapshot
                    // with no groups makes [0] throw ArgumentOutOfRangeException.
                    tGSEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(tGSEvent.TGSCList.TGScListMonitoredGroups[0].CDEGroupID);
                    // The first group's priority, already parsed from text above.
                    tGSEvent.Priority = tGSEvent.TGSCList.TGScListMonitoredGroups[0].Priority;
                    // Syncs before camped-in state is updated, so that update sees the new list in
                    // the database.
                    HandleGenericTGScListOperation(tGSEvent.TGSCList);
                    // Runs only on success, after the list's groups are in the database.
                    _engineLayer.ModuleLoader.GetDBInterface().UpdateCampedInMonitoredGroups();
                    break;

                case "1118": // Failure. Description will have the the reason for failure.
                    // The failure branches only log and set the description. The shared send below
                    // delivers the event.
                    tGSEvent.m_sDescription = createSelectedTgscListNotification.Body.Status.Description;
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + createSelectedTgscListNotification.Body.Status.Description +
                        "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                    break;
                default:
                    tGSEvent.m_sDescription = createSelectedTgscListNotification.Body.Status.Description;
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + createSelectedTgscListNotification.Body.Status.Description +
                        "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                    break;
            }
            // Set after the switch for every code.
            tGSEvent.m_strCode = createSelectedTgscListNotification.Body.Status.Code.ToString();
            _engineLayer.SendUINotification(tGSEvent);
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Handles the acknowledgement of a create request. The map value is cast to
        /// TGSTransactionTask, which is what HandleCreateNewTGScListRequest stores. A plain
        /// base-type entry under this ID would throw InvalidCastException, caught and logged by
        /// message. A matched reply always produces one add-group UI event.
        /// </summary>
        private void HandleCreateNewTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED CREATE NEW TGSC LIST RESPONSE.");
                CreateTGScListResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<CreateTGScListResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                //Audit response
                _engineLayer.postAuditMessage("CREATETGSCLIST", " CREATE NEW TGSC LIST RESPONSE. Code :" + responseMessage.Body.Status.Code, Convert.ToInt64(sTransactionID));

                TGSTransactionTask tTransactionTask = null;
                // A null result from the ternary casts to null, and the "does not exist" branch
                // follows.
                tTransactionTask = (TGSTransactionTask)(m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null);
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "TransactionID:" + sTransactionID.ToString() + " TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    TGSEvent tGSEvent = new TGSEvent();
                    // Reported as the add-group event, the same as the create notify.
                    tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_ADD_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // "202" logs progress and attaches no description. Other codes attach the
                    // server's description.
                    switch (responseMessage.Body.Status.Code.ToString())
                    {

                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " CREATE NEW TGSC LIST RESPONSE: SELF PRESENCE CHANGE IN PROGRESS.");
                            break;

                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            break;
                    }
                    // Sent once for every code on a matched reply.
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "SSET TGSCMODE RESPONSE FAILED : ", ex.Message);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Builds and posts a create-list request from the message's TGScList: name, group count,
        /// active flag and one TGScGroup per monitored group. Priorities are sent as text, for
        /// example 7 as "7". A null group list makes Select throw ArgumentNullException, and a
        /// message of another type throws NullReferenceException. Both are caught, logged and
        /// audited with ID 0.
        /// </summary>
        private void HandleCreateNewTGScListRequest(CEngineLayerMessage engineLayerTGSMessage)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // In this file the caller is the add-group request handler, which always passes a
                // CEngineLayerTGSMessage.
                CEngineLayerTGSMessage tTGSEngineLayerMessage = engineLayerTGSMessage as CEngineLayerTGSMessage;
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " CREATE TGSC LIST REQUEST.");
                CreateTGScListReq CreateTGScListReq = new CreateTGScListReq();
                //<Header>
                CreateTGScListReq.Header.Event = "create_new_tgsc_list_req";
                // A fresh ID, separate from the add-group request that started this creation.
                long iTransactionID = _engineLayer.GenerateId();
                CreateTGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>
                CreateTGScListReq.Version = "1.0";

                //<Body>
                CreateTGScListReq.Body.ListName = tTGSEngineLayerMessage.TGScList.TGScListName;
                // The count is copied as given. It is not recomputed from the group list.
                CreateTGScListReq.Body.GroupsCount = tTGSEngineLayerMessage.TGScList.TGScListGroupCount;
                CreateTGScListReq.Body.IsActive = tTGSEngineLayerMessage.TGScList.TGScListIsActive;
                // Keeps the list's order. Each group becomes one TGScGroup with its ID and its
                // priority as text.
                CreateTGScListReq.Body.GroupInfo = tTGSEngineLayerMessage.TGScList.TGScListMonitoredGroups.Select(groups => new TGScGroup
                {
                    GroupID = groups.CDEGroupID,
                    Priority = groups.Priority.ToString()
                }).ToArray<TGScGroup>();
                // Audit request
                _engineLayer.postAuditMessage("CREATETGSCLIST", "CREATE TGSC LIST REQUEST..", iTransactionID);

                // Stored as the TGSTransactionTask subtype, which the create response handler
                // casts to.
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_CREATE_NEW_TGSC_LIST_REQ };
                // Registered before posting, so a reply that arrives quickly is still matched.
                m_mapOfTransactionIDtoTask[CreateTGScListReq.Header.TransactionID] = tTGSTranscationTask;
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<CreateTGScListReq>(CreateTGScListReq, Command.COMMAND_CREATE_NEW_TGSC_LIST_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_CREATE_NEW_TGSC_LIST_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "CREATE TGSC LIST REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                //</Body>
            }
            catch (Exception ex)
            {
                // Logs the full exception at ENTRY level, then audits the failure with ID 0 under
                // the create category.
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " CREATE TGSC LIST REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("CREATETGSCLIST", "GET NUMBER OF GROUPS IN A TGSc LISTS REQUEST FAILED.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Self Precense Change

        /// <summary>
        /// Handles the server's notice that TGSc mode changed. On "200" it copies the mode onto the
        /// event and writes an audit entry: mode 0 uses the dispatcher audit command and mode 1 the
        /// commander one. Any other mode value is reported to the UI without an audit entry. One UI
        /// event is sent for every code.
        /// </summary>
        private void HandleSetTGScModeNotify(string msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            //Entering the function
            try
            {
                // Stays empty unless mode is 0 or 1.
                String sAuditMessage = String.Empty;
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_SETTGSCMODE_NOTIFICATION_RECEIVED;

                SetTGScModeNotify setTGScModeNotification = _engineLayer.m_DispatchXMLDecoder.Deserialize<SetTGScModeNotify>(msgBody);
                switch (setTGScModeNotification.Body.Status.Code.ToString())
                {
                    case "200":
                        _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "SET TGSC MODE NOTIFICATION. SUCCESFULLY.");
                        // The mode is copied only on success. A failure event keeps the event's
                        // default mode.
                        tGSEvent.TGscMode = setTGScModeNotification.Body.Mode;
                        tGSEvent.m_strCode = "200";
                        if (tGSEvent.TGscMode == 0)
                        {
                            // String.Format is given no arguments, so the audit template must
                            // contain no placeholders such as "{0}". Otherwise it throws
                            // FormatException, which the catch below reports.
                            sAuditMessage = String.Format(_engineLayer.ModuleLoader.GetAuditDetails()
                                    [AuditCommands.AUDIT_MODE_CHANGED_TO_DISPATCHER].Message);
                            // Records the change with the audit command, so the audit category
                            // matches the new mode.
                            _engineLayer.SetAuditParameters(AuditCommands.AUDIT_MODE_CHANGED_TO_DISPATCHER, sAuditMessage);
                        }
                        else if (tGSEvent.TGscMode == 1)
                        {
                            sAuditMessage = String.Format(_engineLayer.ModuleLoader.GetAuditDetails()
                                    [AuditCommands.AUDIT_MODE_CHANGED_TO_COMMANDER].Message);
                            // Same as the mode 0 branch, with the commander audit command.
                            _engineLayer.SetAuditParameters(AuditCommands.AUDIT_MODE_CHANGED_TO_COMMANDER, sAuditMessage);
                        }
                        break;
                    default:
                        tGSEvent.m_sDescription = setTGScModeNotification.Body.Status.Description;
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "ErrorDescription :" + setTGScModeNotification.Body.Status.Description +
                            "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                        break;
                }
                // Set for every code. On success it rewrites the "200" already set above with the
                // same text.
                tGSEvent.m_strCode = setTGScModeNotification.Body.Status.Code.ToString();
                // Sent exactly once per notify, whatever the code.
                _engineLayer.SendUINotification(tGSEvent);
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Handles the acknowledgement of a set-mode request, with the same audit, match, remove
        /// and report steps as the other response handlers. The new mode itself is reported by the
        /// mode notify, not here. A matched reply always sends one UI event.
        /// </summary>
        private void HandleSetTGScModeResponse(string msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED SELF PRESENCE CHANGE RESPONSE.");
                SetTGScModeResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<SetTGScModeResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                //Audit response
                _engineLayer.postAuditMessage("SETTGSCMODE", "SET TGSCMODE RESPONSE. Code :" + responseMessage.Body.Status.Code, Convert.ToInt64(sTransactionID));

                CTransactionTask tTransactionTask = null;
                // Null when no set-mode request with this ID is pending.
                tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "TransactionID:" + sTransactionID.ToString() + " TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    TGSEvent tGSEvent = new TGSEvent();
                    tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_SETTGSCMODE_NOTIFICATION_RECEIVED;
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    // Removed after the code is copied, and before the switch, so a duplicate
                    // reply is reported as unknown.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // "202" sends the code alone. Other codes add the server's description.
                    switch (responseMessage.Body.Status.Code.ToString())
                    {

                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED SELF PRESENCE CHANGE RESPONSE: SELF PRESENCE CHANGE IN PROGRESS.");
                            break;

                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            break;
                    }
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "SSET TGSCMODE RESPONSE FAILED : ", ex.Message);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sends a set-mode request with the mode parsed from text. It is also called with "0" by
        /// CheckForTGScListDeleteTOTurnOffMode. Parsing happens before the task is registered, so
        /// input such as "abc" throws FormatException before anything is stored or posted. The
        /// catch then logs it and audits the failure with ID 0.
        /// </summary>
        private void HandleSetTGScModeRequest(string tgscMode)
        {
            //Entering the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The raw text is logged before parsing, so a bad value is still visible in the
                // log.
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " SET TGSCMODE REQUEST: Value =  " + tgscMode);
                SetTGScModeReq setTGScModeReq = new SetTGScModeReq();

                //<Header>
                setTGScModeReq.Header.Event = "set_tgsc_mode_req";

                // The string form of this ID is both the header value and the key the set-mode
                // response is matched by.
                long iTransactionID = _engineLayer.GenerateId();
                setTGScModeReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>

                setTGScModeReq.Version = "1.0";

                //<Body>
                setTGScModeReq.Body.Mode = int.Parse(tgscMode);
                //Audit request
                _engineLayer.postAuditMessage("SETTGSCMODE", "REQUEST TO GET NUMBER OF GRUPS IN A TGSC LIST.", iTransactionID);
                // The set-mode response checks only that an entry exists under this ID.
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_SETTGSCMODE_REQ };
                m_mapOfTransactionIDtoTask[setTGScModeReq.Header.TransactionID] = tTGSTranscationTask;
                // Serialized and posted only after the mode has parsed and the task is stored.
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<SetTGScModeReq>(setTGScModeReq, Command.COMMAND_SETTGSCMODE_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_SETTGSCMODE_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "SET TGSCMODE REQUESTT:    POSTED EVENT TO TRANSPORT LAYER.");
                //</Body>
            }
            catch (Exception ex)
            {
                // The full exception, including a FormatException from parsing, is logged at ENTRY
                // level.
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " SET TGSCMODE REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("SETTGSCMODE", "SET TGSCMODE REQUEST FAILED.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }

        #endregion

        #region Select TGSC List
        /// <summary>
        /// Handles the reply listing every TGSc list. Its entry log is written inside the try. A
        /// matched ID stops the command timer started by the request. On "200", a non-empty reply
        /// is converted and written to the database through AddAllTGSCLists. The UI event carries
        /// only the code and, on failure, the description. Exceptions are logged, with no dialog.
        /// </summary>
        private void HandleGetAllTGScListResponse(String msgBody)
        {
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_GET_ALL_TGSC_LIST_RESPONSE_RECEIVED;
                GetAllTGScListsResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<GetAllTGScListsResp>(msgBody);
                // An unknown ID is audited here, unlike the add and remove response handlers,
                // which only log it.
                string sTransactionID = responseMessage.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, sTransactionID, "GET NUMBER OF GROUPS IN A TGSc LISTS RESPONSE.");

                //Audit response
                long iTransactionID = Convert.ToInt64(sTransactionID);
                CTransactionTask tTransactionTask = null;
                tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                // With no match, the timer is not stopped and no UI event is sent.
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET NUMBER OF TGSc LISTS RESPONSE. TRANSACTION DOES NOT EXIST.");
                    _engineLayer.postAuditMessage("GETALLTGSCLISTDETAILS", "GET NUMBER OF TGSc LISTS RESPONSE. TRANSACTIONID DOES NOT EXIST.", iTransactionID);
                }
                else
                {
                    // Removed before the timer stops, so a second reply with the same ID cannot
                    // stop a later timer.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // Pairs with the StartCommandTimer call in HandleGetAllTGScListRequest.
                    _engineLayer.ModuleLoader.StopCommandTimer(Command.COMMAND_GET_ALL_TGSC_LIST_REQ);
                    switch (responseMessage.Body.Status.Code.ToString())
                    {
                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET NUMBER OF GROUPS IN A RESPONSE. FETCHED SUCCESFULLY.");
                            _engineLayer.postAuditMessage("GETALLTGSCLISTDETAILS", "GET NUMBER OF GROUPS IN A TGSc LISTS RESPONSE: Code:" + responseMessage.Body.Status.Code, iTransactionID);
                            List<TgscList> tgsLists = new List<TgscList>();
                            // A null or empty list skips the database write, but the UI still gets
                            // "200".
                            if (responseMessage.Body.TGScLists != null && responseMessage.Body.TGScLists.Count() > 0)
                            {
                                // Each server list becomes one TgscList. A non-numeric priority
                                // inside any list throws FormatException, which aborts the whole
                                // write.
                                responseMessage.Body.TGScLists.ToList<TGScList>().ForEach((x) =>
                                {
                                    tgsLists.Add(new TgscList
                                    {
                                        TGScListID = x.TGScListId,
                                        TGScListGroupCount = x.GroupCount,
                                        TGScListIsActive = x.IsActive,
                                        TGScListMonitoredGroups = x.GroupInfo.ToList<TGScGroup>().Select(
                                            groupInfo => { return new CDBMonitorGroupMessage { Priority = int.Parse(groupInfo.Priority), CDEGroupID = groupInfo.GroupID }; }).ToList<CDBMonitorGroupMessage>()
                                    });
                                }
                                );

                                // Only one database call, made after every list has converted, so
                                // a parse failure writes none of the lists.
                                _engineLayer.ModuleLoader.GetDBInterface().AddAllTGSCLists(tgsLists);
                            }
                            break;
                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + responseMessage.Body.Status.Description +
                                "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            _engineLayer.postAuditMessage("GETALLTGSCLISTDETAILS", "GET NUMBER OF GROUPS IN A TGSc LISTS. FETCHED FAILED. ErrorDescription :" + responseMessage.Body.Status.Description, iTransactionID);
                            break;
                    }
                    // Set after the switch for every code.
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Requests every TGSc list from the server. The ID is registered before posting, and the
        /// command timer starts only after posting succeeds. If serializing or posting throws, the
        /// catch logs and audits with ID 0 and no timer is started.
        /// </summary>
        private void HandleGetAllTGScListRequest()
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REQUEST TO GET ALL TGSC LISTS REQUEST.");
                GetAllTGScListsReq getAllTGScListReq = new GetAllTGScListsReq();

                //<Header>
                getAllTGScListReq.Header.Event = "get_all_tgsc_list_req";

                long iTransactionID = _engineLayer.GenerateId();
                getAllTGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>
                getAllTGScListReq.Version = "1.0";

                //<Body>
                //Audit request
                _engineLayer.postAuditMessage("GETALLTGSCLISTDETAILS", "REQUEST TO GET ALL TGSC LISTS.", iTransactionID);
                // Registered before posting, so a quick reply finds its entry and can stop the
                // timer.
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_GET_ALL_TGSC_LIST_REQ };
                m_mapOfTransactionIDtoTask[getAllTGScListReq.Header.TransactionID] = tTGSTranscationTask;
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<GetAllTGScListsReq>(getAllTGScListReq, Command.COMMAND_GET_ALL_TGSC_LIST_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_GET_ALL_TGSC_LIST_REQ, messageEvent, iTransactionID);
                // The timer is started on the line after this log. It runs until the matched
                // response stops it.
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "REQUEST TO GET ALL TGSC LISTS REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                //Start command timer
                _engineLayer.ModuleLoader.StartCommandTimer(Command.COMMAND_GET_ALL_TGSC_LIST_REQ, true);
                //</Body>
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REQUEST TO GET ALL TGSC LISTS REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("GETALLTGSCLISTDETAILS", "REQUEST TO GET ALL TGSC LISTS REQUEST FAILED.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Get TGSC List Details
        /// <summary>
        /// Handles the reply with one list's full details. On "200" the event carries the list ID,
        /// group count, active flag and groups. The failure branch attaches the description.
        /// Unknown IDs are logged and audited, and exceptions are logged and shown in a dialog. No
        /// command timer is involved here.
        /// </summary>
        private void HandleGetTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_GET_TGSC_LIST_RESPONSE_RECEIVED;
                GetTGScListResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<GetTGScListResp>(msgBody);
                // The lookup key. An unknown value produces an audit entry, not a UI event.
                string sTransactionID = responseMessage.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, sTransactionID, "GET TGSc LISTS RESPONSE.");

                //Audit response
                long iTransactionID = Convert.ToInt64(sTransactionID);
                CTransactionTask tTransactionTask = null;
                tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET TGSc LISTS RESPONSE. TRANSACTION DOES NOT EXIST.");
                    _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET TGSc LISTS RESPONSE. TRANSACTIONID DOES NOT EXIST.", iTransactionID);
                }
                else
                {
                    // Removed before the status is handled, so a duplicate reply is treated as
                    // unknown.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);

                    switch (responseMessage.Body.Status.Code.ToString())
                    {
                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET RESPONSE. FETCHED SUCCESFULLY.");
                            _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET TGSc LISTS RESPONSE: Code:" + responseMessage.Body.Status.Code, iTransactionID);
                            // Built only on success. On failure the UI gets the code and
                            // description, with no list.
                            tGSEvent.TGSCList = new TgscList
                            {
                                TGScListID = responseMessage.Body.TGScList.TGScListId,
                                TGScListGroupCount = responseMessage.Body.TGScList.GroupCount,
                                TGScListIsActive = responseMessage.Body.TGScList.IsActive,
                                TGScListMonitoredGroups = responseMessage.Body.TGScList.GroupInfo.ToList<TGScGroup>().Select(
                                    groupInfo => { return new CDBMonitorGroupMessage { Priority = int.Parse(groupInfo.Priority), CDEGroupID = groupInfo.GroupID }; }).ToList<CDBMonitorGroupMessage>()
                            };

                            break;
                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + responseMessage.Body.Status.Description +
                                "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET TGSc LISTS. FETCHED FAILED. ErrorDescription :" + responseMessage.Body.Status.Description, iTransactionID);
                            break;
                    }
                    // Set after the switch for every code.
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Requests one list's details by ID. The ID comes from the message string as given, with
        /// no check, and is copied into the request body and into the stored task. The task is
        /// registered before posting. The catch audits a failure with ID 0.
        /// </summary>
        private void HandleGetTGScListRequest(String tgscListID)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET NUMBER OF GROUPS IN A TGSc LISTS REQUEST.");
                GetTGScListReq getNumOfTGScListInATGScListReq = new GetTGScListReq();

                //<Header>
                getNumOfTGScListInATGScListReq.Header.Event = "get_tgsc_list_req";

                // A fresh ID for each request. A second request for the same list gets a different
                // ID.
                long iTransactionID = _engineLayer.GenerateId();
                getNumOfTGScListInATGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>
                getNumOfTGScListInATGScListReq.Version = "1.0";

                //<Body>
                getNumOfTGScListInATGScListReq.Body.TGScListId = tgscListID;
                //Audit request
                _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "REQUEST TO GET TGSC LIST.", iTransactionID);
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_GET_TGSC_LIST_REQ };
                // The list ID is kept on the task. The details response itself does not read it
                // back.
                tTGSTranscationTask.TGScList.TGScListID = tgscListID;
                m_mapOfTransactionIDtoTask[getNumOfTGScListInATGScListReq.Header.TransactionID] = tTGSTranscationTask;
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<GetTGScListReq>(getNumOfTGScListInATGScListReq, Command.COMMAND_GET_TGSC_LIST_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_GET_TGSC_LIST_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "GET TGSc LISTS REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                //</Body>
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET TGSc LISTS REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET TGSc LISTS REQUEST FAILED.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Get Number of Groups in a TGSC List
        /// <summary>
        /// Handles the reply giving a group count for one list. The reply carries only a count, so
        /// the list ID comes from the task stored with the request. For example, a request for list
        /// "7" stores "7", and a reply with GroupCount 4 produces an event for list "7" with count
        /// 4. A base-type entry under this ID would throw InvalidCastException, which the catch
        /// reports.
        /// </summary>
        private void HandleGetNumOfGroupsInTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_GET_NUM_OF_TGSC_GROUP_LIST_RESPONSE_RECEIVED;
                GetNumberOfGroupsInTGScListResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<GetNumberOfGroupsInTGScListResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, sTransactionID, "GET NUMBER OF GROUPS IN A TGSc LISTS RESPONSE.");

                //Audit response
                long iTransactionID = Convert.ToInt64(sTransactionID);
                // Cast to the subtype because the list ID is read from its TGScList field below.
                TGSTransactionTask tTransactionTask = (TGSTransactionTask)(m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null);
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET NUMBER OF TGSc LISTS RESPONSE. TRANSACTION DOES NOT EXIST.");
                    _engineLayer.postAuditMessage("GETNUMBEROFGROUPSINTGSCLIST", "GET NUMBER OF TGSc LISTS RESPONSE. TRANSACTIONID DOES NOT EXIST.", iTransactionID);
                }
                else
                {
                    // Removed before the status is handled. The task reference stays usable in the
                    // branch below.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);

                    switch (responseMessage.Body.Status.Code.ToString())
                    {

                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET NUMBER OF GROUPS IN A RESPONSE. FETCHED SUCCESFULLY.");
                            _engineLayer.postAuditMessage("GETNUMBEROFGROUPSINTGSCLIST", "GET NUMBER OF GROUPS IN A TGSc LISTS RESPONSE: Code:" + responseMessage.Body.Status.Code, iTransactionID);
                            // This is why the request stored the ID on the task: the reply does
                            // not name the list.
                            tGSEvent.TGSCList.TGScListID = tTransactionTask.TGScList.TGScListID;
                            tGSEvent.TGSCList.TGScListGroupCount = responseMessage.Body.GroupCount;
                            break;
                        // "1118" and the default branch do the same: set the description, log,
                        // audit.
                        case "1118":
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + responseMessage.Body.Status.Description +
                                "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            _engineLayer.postAuditMessage("GETNUMBEROFGROUPSINTGSCLIST", "GET NUMBER OF GROUPS IN A TGSc LISTS. FETCHED FAILED. ErrorDescription :" + responseMessage.Body.Status.Description, iTransactionID);
                            break;
                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + responseMessage.Body.Status.Description +
                                "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            _engineLayer.postAuditMessage("GETNUMBEROFGROUPSINTGSCLIST", "GET NUMBER OF GROUPS IN A TGSc LISTS. FETCHED FAILED. ErrorDescription :" + responseMessage.Body.Status.Description, iTransactionID);
                            break;
                    }
                    // Set after the switch for every code.
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Requests the group count of one list, named by the message string. The list ID is stored
        /// on the task because the reply does not echo it. The task is registered before posting,
        /// and a failure is audited with ID 0.
        /// </summary>
        private void HandleGetNumOfGroupsInTGScListRequest(String tgscListID)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET NUMBER OF GROUPS IN A TGSc LISTS REQUEST.");
                GetNumberOfGroupsInTGScListReq getNumOfTGScListInATGScListReq = new GetNumberOfGroupsInTGScListReq();

                //<Header>
                getNumOfTGScListInATGScListReq.Header.Event = "get_num_of_grp_in_tgsc_lists_req";

                // Its string form both goes in the header and serves as the map key.
                long iTransactionID = _engineLayer.GenerateId();
                getNumOfTGScListInATGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>
                getNumOfTGScListInATGScListReq.Version = "1.0";

                //<Body>
                getNumOfTGScListInATGScListReq.Body.TGScListID = tgscListID;
                //Audit request
                _engineLayer.postAuditMessage("GETNUMBEROFGROUPSINTGSCLIST", "REQUEST TO GET NUMBER OF GRUPS IN A TGSC LIST.", iTransactionID);
                TGSTransactionTask tTGSTranscationTask = new TGSTransactionTask { m_nTransactionTask = Command.COMMAND_GET_NUMBER_OF_GROUPS_IN_TGSC_LIST_REQ };
                // Required by the response handler, which copies this ID onto the UI event.
                tTGSTranscationTask.TGScList.TGScListID = tgscListID;
                // The indexer replaces any entry already stored under the same ID.
                m_mapOfTransactionIDtoTask[getNumOfTGScListInATGScListReq.Header.TransactionID] = tTGSTranscationTask;
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<GetNumberOfGroupsInTGScListReq>(getNumOfTGScListInATGScListReq, Command.COMMAND_GET_NUMBER_OF_GROUPS_IN_TGSC_LIST_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_GET_NUMBER_OF_GROUPS_IN_TGSC_LIST_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "GET NUMBER OF GROUPS IN A TGSc LISTS REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                //</Body>
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET NUMBER OF GROUPS IN A TGSc LISTS REQUEST: " + ex.ToString());
                _engineLayer.postAuditMessage("GETNUMBEROFGROUPSINTGSCLIST", "GET NUMBER OF GROUPS IN A TGSc LISTS REQUEST.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Get Number of TGSC Lists in the Dispatcher DB
        /// <summary>
        /// Handles the reply giving the number of TGSc lists. On "200" the count goes onto the
        /// event's TGScListCount. Failures carry the description. Every matched reply produces one
        /// UI event. Unknown IDs are logged and audited, and exceptions are logged and shown in a
        /// dialog.
        /// </summary>
        private void HandleGetNumOfTGScListResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_GET_NUM_OF_TGSC_LISTS_RESPONSE_RECEIVED;
                GetNumofTGScListsResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<GetNumofTGScListsResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, sTransactionID, "GET NUMBER OF TGSc LISTS RESPONSE.");

                //Audit response
                long iTransactionID = Convert.ToInt64(sTransactionID);
                // The matching request registers a plain CTransactionTask, so it is read as one.
                CTransactionTask tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                // No match means no UI event and only an audit record.
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET NUMBER OF TGSc LISTS RESPONSE. TRANSACTION DOES NOT EXIST.");
                    _engineLayer.postAuditMessage("GETTGSCMODE", "GET NUMBER OF TGSc LISTS RESPONSE. TRANSACTIONID DOES NOT EXIST.", iTransactionID);
                }
                else
                {
                    // Removed before the code is read, so a duplicate reply is treated as unknown.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);


                    switch (responseMessage.Body.Status.Code.ToString())
                    {
                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET NUMBER OF TGSc LISTS RESPONSE. FETCHED SUCCESFULLY.");
                            _engineLayer.postAuditMessage("GETTGSCMODE", "GET NUMBER OF TGSc LISTS RESPONSE: Code:" + responseMessage.Body.Status.Code, iTransactionID);
                            // The count is taken as sent. Nothing is written to the database.
                            tGSEvent.TGScListCount = responseMessage.Body.ListCount;
                            break;
                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + responseMessage.Body.Status.Description +
                                "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            _engineLayer.postAuditMessage("GETTGSCMODE", "GET NUMBER OF TGSc LISTS. FETCHED FAILED. ErrorDescription :" + responseMessage.Body.Status.Description, iTransactionID);
                            break;
                    }
                    // Set after the switch for every code.
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Requests the number of TGSc lists. It registers a task under a fresh ID, then serializes
        /// and posts with the list-count command. The catch logs and audits the failure with ID 0.
        /// </summary>
        private void HandleGetNumOfTGScListRequest()
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET NUMBER OF TGSc LISTS REQUEST.");
                GetNumofTGScListsReq getNumOfTGScListReq = new GetNumofTGScListsReq();

                //<Header>
                getNumOfTGScListReq.Header.Event = "get_num_of_tgsc_lists_req";

                // A fresh ID. Its string form is the header value and the map key.
                long iTransactionID = _engineLayer.GenerateId();
                getNumOfTGScListReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>
                getNumOfTGScListReq.Version = "1.0";

                //<Body>
                //Audit request
                _engineLayer.postAuditMessage("LOGIN", "REQUEST TO GET TGSc MODE.", iTransactionID);
                // The stored task uses the base type with the config command, and the response
                // handler reads it as the base type.
                CTransactionTask tTGSTranscationTask = new CTransactionTask { m_nTransactionTask = Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ };
                // An indexer assignment, so a repeated ID replaces the earlier entry.
                m_mapOfTransactionIDtoTask[getNumOfTGScListReq.Header.TransactionID] = tTGSTranscationTask;
                // The command passed to the serializer and to transport is the list-count one,
                // whatever is stored on the task.
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<GetNumofTGScListsReq>(getNumOfTGScListReq, Command.COMMAND_GET_NUMBER_OF_TGSC_LIST_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_GET_NUMBER_OF_TGSC_LIST_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "GET NUMBER OF TGSc LISTS REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                //</Body>
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET NUMBER OF TGSc LISTS REQUEST: " + ex.ToString());
                _engineLayer.postAuditMessage("GETNUMBEROFTGSCLISTS", "GET NUMBER OF TGSc LISTS REQUEST.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Get TGSc Mode
        /// <summary>
        /// Handles the reply giving the current TGSc mode. A matched ID stops the mode command
        /// timer. On "200" the mode goes onto the event. Failures are logged at ENTRY level, with
        /// the description and an audit entry. Every matched reply produces one UI event, and an
        /// unknown ID leaves the timer running.
        /// </summary>
        private void HandleGetTGScModeResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_GET_TGSC_MODE_RESPONSE_RECEIVED;
                TGScModeResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<TGScModeResp>(msgBody);
                string sTransactionID = responseMessage.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, sTransactionID, "TGSC CONFIG RESPONSE.");

                //Audit response
                long iTransactionID = Convert.ToInt64(sTransactionID);
                // The mode request stores a plain CTransactionTask, so no cast is needed.
                CTransactionTask tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET TGSC MODE RESPONSE. TRANSACTION DOES NOT EXIST.");
                    _engineLayer.postAuditMessage("GETTGSCMODE", "TGSC MODE RESPONSE. TRANSACTIONID DOES NOT EXIST.", iTransactionID);
                }
                else
                {
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // Pairs with the StartCommandTimer call in HandleGetTGScModeRequest, and runs
                    // only when the reply is matched.
                    _engineLayer.ModuleLoader.StopCommandTimer(Command.COMMAND_GET_TGSC_MODE_REQ);
                    switch (responseMessage.Body.Status.Code.ToString())
                    {
                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET TGScMODE RESPONSE. FETCHED SUCCESFULLY.");
                            _engineLayer.postAuditMessage("GETTGSCMODE", "GET TGScMODE RESPONSE: Code:" + responseMessage.Body.Status.Code, iTransactionID);
                            // The mode is copied as sent, with no range check.
                            tGSEvent.TGscMode = responseMessage.Body.Mode;
                            break;
                        default:
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "ErrorDescription :" + responseMessage.Body.Status.Description +
                                "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            _engineLayer.postAuditMessage("GETTGSCMODE", "GET TGScMODE. FETCHED FAILED. ErrorDescription :" + responseMessage.Body.Status.Description, iTransactionID);
                            break;
                    }
                    // Set after the switch for every code.
                    tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ModalForWindowsForm);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Requests the current TGSc mode. The header ID is set after Version, which is harmless
        /// because nothing is serialized until after registration. The command timer starts only
        /// after posting succeeds. If posting throws, the catch logs at ERROR level and audits with
        /// ID 0.
        /// </summary>
        private void HandleGetTGScModeRequest()
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGScModeReq getTGScModeReq = new TGScModeReq();

                //<Header>
                getTGScModeReq.Header.Event = "get_tgsc_mode_req";

                //</Header>
                getTGScModeReq.Version = "1.0";
                // A fresh ID. The reply must echo its string form to stop the timer.
                long iTransactionID = _engineLayer.GenerateId();
                getTGScModeReq.Header.TransactionID = Convert.ToString(iTransactionID);

                //<Body>
                //Audit request
                _engineLayer.postAuditMessage("GETTGSCMODE", "REQUEST TO GET TGSc MODE.", iTransactionID);
                // A plain base-type task. The mode response handler does not cast it.
                CTransactionTask tTGSTranscationTask = new CTransactionTask { m_nTransactionTask = Command.COMMAND_GET_TGSC_MODE_REQ };
                m_mapOfTransactionIDtoTask[getTGScModeReq.Header.TransactionID] = tTGSTranscationTask;
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<TGScModeReq>(getTGScModeReq, Command.COMMAND_GET_TGSC_MODE_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_GET_TGSC_MODE_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "GET TGSc MODE REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                // Started after posting, so a failed post leaves no timer running.
                _engineLayer.ModuleLoader.StartCommandTimer(Command.COMMAND_GET_TGSC_MODE_REQ, true);
                //</Body>
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET TGSc MODE REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("GETTGSCMODE", "REQUEST TO GET TGScMODE FAILED.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }
        #endregion

        #region Get TGSc Config


        /// <summary>
        /// Requests the TGSc configuration. It registers a plain task, posts the request and then
        /// starts the config command timer, which the response handler stops on a match. The catch
        /// logs at ERROR level and audits with ID 0.
        /// </summary>
        private void HandleGetTGScConfigReq()
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET TGSc CONFIG REQUEST.");
                TGScConfigReq getTGScConfigReq = new TGScConfigReq();

                getTGScConfigReq.Version = "1.0";
                //<Header>
                getTGScConfigReq.Header.Event = "get_tgsc_config_info_req";

                // A fresh ID. Its string form is both the header value and the map key.
                long iTransactionID = _engineLayer.GenerateId();
                getTGScConfigReq.Header.TransactionID = Convert.ToString(iTransactionID);
                //</Header>

                //<Body>
                //Audit request
                _engineLayer.postAuditMessage("GETTGSCCONFIGDETAILS", "REQUEST TO GET TGSc CONFIG.", iTransactionID);
                // The config response handler reads it as the base type, so no subtype is needed.
                CTransactionTask tTGSTranscationTask = new CTransactionTask { m_nTransactionTask = Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ };
                m_mapOfTransactionIDtoTask[getTGScConfigReq.Header.TransactionID] = tTGSTranscationTask;
                byte[] messageEvent = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize<TGScConfigReq>(getTGScConfigReq, Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ);
                _engineLayer.postTransportNotification(Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ, messageEvent, iTransactionID);
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "GET TGSc CONFIG REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
                // Stopped in HandleGetTGScConfigResponse only when the reply's ID matches.
                _engineLayer.ModuleLoader.StartCommandTimer(Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ, true);
                //</Body>
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET TGSc CONFIG REQUEST FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("GETTGSCCONFIGDETAILS", "REQUEST TO GET TGScConfig FAILED.", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return;
        }

        /// <summary>
        /// Handles the configuration reply. A matched ID removes the entry and stops the config
        /// timer. On "200" the event gets a TGScConfigParams with five limits and flags copied from
        /// the reply, and code "200". Otherwise it gets the server's code and description.
        /// Exceptions are logged at ENTRY level and audited with ID 0, with no dialog.
        /// </summary>
        private void HandleGetTGScConfigResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                TGSEvent tGSEvent = new TGSEvent();
                tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_GET_TGSC_CONFIG_RESPONSE_RECEIVED;
                TGScConfigResp responseMessage = _engineLayer.m_DispatchXMLDecoder.Deserialize<TGScConfigResp>(msgBody);

                string sTransactionID = responseMessage.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, sTransactionID, "TGSC CONFIG RESPONSE.");

                //Audit response
                long iTransactionID = Convert.ToInt64(sTransactionID);
                // Null when no config request with this ID is pending.
                CTransactionTask tTransactionTask = m_mapOfTransactionIDtoTask.ContainsKey(sTransactionID) ? m_mapOfTransactionIDtoTask[sTransactionID] : null;
                if (tTransactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET TGSC CONFIG RESPONSE. TRANSACTION DOES NOT EXIST.");
                    _engineLayer.postAuditMessage("GETTGSCCONFIGDETAILS", "TGSC CONFIG RESPONSE. TRANSACTIONID DOES NOT EXIST.", iTransactionID);
                }
                else
                {
                    m_mapOfTransactionIDtoTask.Remove(sTransactionID);
                    // Runs before the status is checked, so a failure reply also stops the timer.
                    _engineLayer.ModuleLoader.StopCommandTimer(Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ);
                    switch (responseMessage.Body.Status.Code.ToString())
                    {

                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, sTransactionID, "GET TGSC CONFIG RESPONSE. FETCHED SUCCESFULLY.");
                            _engineLayer.postAuditMessage("GETTGSCCONFIGDETAILS", "GET TGSC CONFIG RESPONSE: Code:" + responseMessage.Body.Status.Code, iTransactionID);
                            // Each field is copied as sent. No limit is checked against the
                            // others.
                            tGSEvent.TGScConfig = new TGScConfigParams
                            {
                                MaxPriority = responseMessage.Body.Config.MaxPriority,
                                MaxGroups = responseMessage.Body.Config.MaxGroups,
                                MaxScanLists = responseMessage.Body.Config.MaxScanLists,
                                IsEditEnabled = responseMessage.Body.Config.IsEditEnabled,
                                DefaultGroupPriority = responseMessage.Body.Config.DefaultGroupPriority
                            };
                            tGSEvent.m_strCode = "200";
                            break;
                        default:
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, sTransactionID, "ErrorDescription :" + responseMessage.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            tGSEvent.m_strCode = responseMessage.Body.Status.Code.ToString();
                            tGSEvent.m_sDescription = responseMessage.Body.Status.Description;
                            break;
                    }

                    // Sent once for every code on a matched reply.
                    _engineLayer.SendUINotification(tGSEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " GET TGSc CONFIG RESPONSE FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("GETTGSCCONFIGDETAILS", "GET TGSc CONFIG RESPONSE FAILED", 0);
            }
            //Exiting the function
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }


        #endregion

        #region Genric Methods and Copy Methods
        /// <summary>
        /// Creates a deep copy of any given object
        /// </summary>
        public T CopyObject<T>(T other)
        {
            // Deep-copies through a DataContractSerializer round trip, so the copy shares no
            // mutable state with the original. The type must be serializable by
            // DataContractSerializer. Otherwise WriteObject or ReadObject throws, for example
            // InvalidDataContractException.
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(ms, other);
                // Rewinds to the start. Without this, ReadObject would start reading at the end of
                // the written data.
                ms.Position = 0;
                return (T)serializer.ReadObject(ms);
            }
        }


        /// <summary>
        /// Method to handle removal of groups in the TGSC when a group is removed from CAT
        /// </summary>
        public void HandleTGSCGroupeRemoveWhenGroupRemovedFromCAT(CGroupModifiedInfo groupDeletedInfo)
        {
            // Called when a group is deleted from CAT, not from a server message. The group is
            // deleted from every TGSc list in the database. If that succeeds, the UI gets a remove
            // event with priority 0. The empty-list check runs either way, so an emptied list can
            // still switch mode off. Exceptions are logged only.
            try
            {
                // True when the delete succeeded. False skips the UI event but not the empty-list
                // check below.
                bool result = _engineLayer.ModuleLoader.GetDBInterface().DeleteGroupFromAllTGScLists(groupDeletedInfo.GroupID);

                if (result == true)
                {
                    TGSEvent tGSEvent = new TGSEvent();
                    tGSEvent.m_strCode = "200";
                    tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_REMOVE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                    // The position index is looked up after the delete above.
                    tGSEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(groupDeletedInfo.GroupID);
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "deleted group: " + groupDeletedInfo.GroupID);
                    // A removed group is reported with priority 0. The generic sync does the same.
                    tGSEvent.Priority = 0;
                    _engineLayer.SendUINotification(tGSEvent);
                }

                // Runs whatever the delete result was.
                CheckForTGScListDeleteTOTurnOffMode();
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }

        }

        /// <summary>
        /// Brings the database in line with a server snapshot of one list and tells the UI about
        /// each change. It stores the snapshot, then asks the database for deleted, updated and
        /// added groups in that order. For each group it writes one audit entry, makes a
        /// single-group database change and sends one UI event. For example, if the three
        /// comparisons return A, B and C, the UI gets a remove, then an update, then an add. It
        /// ends with the empty-list check.
        /// </summary>
        private void HandleGenericTGScListOperation(TgscList completeTgscList)
        {
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
#region Generic Code - Perform Handle Remaining Monitored Group List to Sync with UI
                // One event object is reused for every group. Fields a pass does not set keep
                // values from the earlier pass.
                TGSEvent tGSEvent = new TGSEvent();
                // Every event from this method carries "200".
                tGSEvent.m_strCode = "200";
                // Called before the three comparisons below, which all read the database.
                _engineLayer.ModuleLoader.GetDBInterface().AddNewTGScList(completeTgscList);

                // A null or empty result skips the delete pass.
                List<CDBMonitorGroupMessage> deletedGroups = _engineLayer.ModuleLoader.GetDBInterface().CompareTGScListForDeletedGrps(completeTgscList);
                if (deletedGroups != null && deletedGroups.Count > 0)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "Number of deleted groups: " + deletedGroups.Count);
                    // A deep copy, so the single-group edits below do not change completeTgscList,
                    // which the later comparisons still read.
                    TgscList groupToDelete = this.CopyObject<TgscList>(completeTgscList);
                    groupToDelete.TGScListMonitoredGroups = new List<CDBMonitorGroupMessage>();
                    foreach (CDBMonitorGroupMessage deletedGroup in deletedGroups)
                    {
                        // Cleared for each group, so every database call receives exactly one
                        // group.
                        groupToDelete.TGScListMonitoredGroups.Clear();
                        groupToDelete.TGScListMonitoredGroups.Add(deletedGroup);
                        tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_REMOVE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                        // The position index is looked up before RemoveGroupGromTGScList below.
                        tGSEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(deletedGroup.CDEGroupID);
                        // A priority of 99 is shown as "No priority" in the audit text. Any other
                        // value is shown as its number, for example 3 as "3".
                        string oldPriority = (deletedGroup.Priority == 99) ? "No priority" : deletedGroup.Priority.ToString();
                        // The template is filled with the group name and old priority. Too few
                        // arguments for its placeholders throws FormatException, and the outer
                        // catch then stops the remaining passes.
                        string auditMsg = String.Format(_engineLayer.ModuleLoader.GetAuditDetails()
                                    [AuditCommands.AUDIT_TGSCLIST_GROUP_DELETED].Message, _engineLayer.ModuleLoader.GetDBInterface().GetGroupName(deletedGroup.CDEGroupID), oldPriority);

                        _engineLayer.SetAuditParameters(AuditCommands.AUDIT_TGSCLIST_GROUP_DELETED, auditMsg);
                        _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "deleted group: " + deletedGroup.CDEGroupID);
                        // Removes just this group, with the rest of the list's fields taken from
                        // the copy.
                        _engineLayer.ModuleLoader.GetDBInterface().RemoveGroupGromTGScList(groupToDelete);
                        // Removed groups are reported with priority 0.
                        tGSEvent.Priority = 0;
                        _engineLayer.SendUINotification(tGSEvent);
                    }
                }
                else
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "Number of deleted groups: 0");
                }

                // Run after the delete pass, so removed groups are already gone from the database
                // when this compares.
                List<CDBMonitorGroupMessage> updatedPriorityGroups = _engineLayer.ModuleLoader.GetDBInterface().CompareTGScListForUpdatedGrps(completeTgscList);
                if (updatedPriorityGroups != null && updatedPriorityGroups.Count > 0)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "Number of updated groups: " + updatedPriorityGroups.Count);
                    // A separate deep copy, so the update edits do not change the snapshot the add
                    // pass compares with.
                    TgscList groupToUpdate = this.CopyObject<TgscList>(completeTgscList);
                    groupToUpdate.TGScListMonitoredGroups = new List<CDBMonitorGroupMessage>();
                    foreach (CDBMonitorGroupMessage updatedGroup in updatedPriorityGroups)
                    {
                        groupToUpdate.TGScListMonitoredGroups.Clear();
                        groupToUpdate.TGScListMonitoredGroups.Add(updatedGroup);
                        tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_UPDATE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                        tGSEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(updatedGroup.CDEGroupID);
                        _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "updated group: " + updatedGroup.CDEGroupID);
                        // The new priority from the snapshot is what the UI gets.
                        tGSEvent.Priority = updatedGroup.Priority;
                        // 99 is shown as "No priority", otherwise the number itself.
                        string priority = (updatedGroup.Priority == 99) ? "No priority" : tGSEvent.Priority.ToString();
                        // The old priority is read from the database before the
                        // UpdateGroupInTGScList call below. The database is queried twice here,
                        // once for the comparison and once for the value.
                        string oldPriority = (_engineLayer.ModuleLoader.GetDBInterface().GetTGScGroupDetails(updatedGroup.CDEGroupID).Priority == 99) ? "No priority" : _engineLayer.ModuleLoader.GetDBInterface().GetTGScGroupDetails(updatedGroup.CDEGroupID).Priority.ToString();
                        // Filled with the group name, the new priority and the old priority, in
                        // that order.
                        string auditMsg = String.Format(_engineLayer.ModuleLoader.GetAuditDetails()
                                    [AuditCommands.AUDIT_TGSCLIST_GROUP_UPDATED].Message, _engineLayer.ModuleLoader.GetDBInterface().GetGroupName(updatedGroup.CDEGroupID), priority, oldPriority);
                        _engineLayer.SetAuditParameters(AuditCommands.AUDIT_TGSCLIST_GROUP_UPDATED, auditMsg);
                        // The database is updated after the audit text is built, so the text holds
                        // the value read before this call.
                        _engineLayer.ModuleLoader.GetDBInterface().UpdateGroupInTGScList(groupToUpdate);
                        _engineLayer.SendUINotification(tGSEvent);
                    }
                }
                else
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "Number of updated groups: 0");
                }

                // Run last, after deletions and updates are applied.
                List<CDBMonitorGroupMessage> addedGroups = _engineLayer.ModuleLoader.GetDBInterface().CompareTGScListForAddedGrps(completeTgscList);
                if (addedGroups != null && addedGroups.Count > 0)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "Number of added groups: " + addedGroups.Count);
                    // A separate copy for the add pass, cleared and refilled for each group.
                    TgscList groupToAdd = this.CopyObject<TgscList>(completeTgscList);
                    groupToAdd.TGScListMonitoredGroups = new List<CDBMonitorGroupMessage>();
                    foreach (CDBMonitorGroupMessage addedGroup in addedGroups)
                    {
                        groupToAdd.TGScListMonitoredGroups.Clear();
                        groupToAdd.TGScListMonitoredGroups.Add(addedGroup);
                        tGSEvent.m_nEvent = UINotificationEvent.TGSC_MODE_ADD_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED;
                        // The position index is looked up before the group is added to the list
                        // below.
                        tGSEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(addedGroup.CDEGroupID);
                        _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "added group: " + addedGroup.CDEGroupID);
                        tGSEvent.Priority = addedGroup.Priority;
                        // The group is written to the list before its name is looked up for the
                        // audit entry.
                        _engineLayer.ModuleLoader.GetDBInterface().AddGroupToTGSCList(groupToAdd);
                        // 99 is shown as "No priority", otherwise the number.
                        string priority = (tGSEvent.Priority == 99) ? "No priority" : tGSEvent.Priority.ToString();

                        string auditMsg = String.Format(_engineLayer.ModuleLoader.GetAuditDetails()
                                    [AuditCommands.AUDIT_TGSCLIST_GROUP_ADDED].Message, _engineLayer.ModuleLoader.GetDBInterface().GetGroupName(addedGroup.CDEGroupID), priority);

                        _engineLayer.SetAuditParameters(AuditCommands.AUDIT_TGSCLIST_GROUP_ADDED, auditMsg);
                        // One add event per new group, carrying its position index and priority.
                        _engineLayer.SendUINotification(tGSEvent);
                    }
                }
                else
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFO, "Number of added groups: 0");
                }
                // Runs only when all three passes finished. An exception above skips it, because
                // the catch only logs.
                CheckForTGScListDeleteTOTurnOffMode();
#endregion
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
            // Runs after the try/catch, so the exit marker is written even when a pass threw.
            _engineLayer.postLoggertNotification(eLogMesssageType.ENTRY, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Calls DeleteTGScListIfEmpty, whether or not TGSc mode is on. If that reports true while
        /// the UI has TGSc mode enabled, it sends a set-mode request with "0", the mode value the
        /// mode notify audits as the change to dispatcher mode. Nothing changes locally: mode 0
        /// takes effect only through that request and its notify.
        /// </summary>
        private void CheckForTGScListDeleteTOTurnOffMode()
        {
            // Runs first and unconditionally, so an empty list is deleted from the database even
            // when TGSc mode is off.
            Boolean result = _engineLayer.ModuleLoader.GetDBInterface().DeleteTGScListIfEmpty();

            // Read from the UI interface at call time, not tracked by this class.
            if (_engineLayer.ModuleLoader.GetUIInterface().IsTGSModeEnabled)
            {
                if (result)
                {
                    // Goes through the normal request path, so it gets its own ID, its own
                    // pending-map entry and its own audit entry.
                    this.HandleSetTGScModeRequest("0");
                }
            }
        }
        #endregion
    }

}
