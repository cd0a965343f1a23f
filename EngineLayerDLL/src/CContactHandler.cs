/*
 * Routes contact, group and location commands for the engine layer and applies their results to
 * the database, the audit trail and the UI. HandleMessages first asks PreConditionCheck whether
 * the generic handler has seen sync end, then picks one handler per command. Request handlers fill
 * a reused parameter object, record a generated transaction ID in m_mapOfTransactionIDtoTask, post
 * XML to the transport and start a command timer; the matching response handlers stop that timer,
 * decode the reply, drop the map entry and, on status "200", rebuild stored data before sending
 * JSON to the UI. Asynchronous presence updates convert coordinates and times, post location
 * messages and may queue a map-service request through the ZMQ writer, while contact and group
 * change notifications defer deletes of anything in an active call. InitializeContactHandler must
 * run before messages arrive, and InitializeZMQ before any cell-based location update.
 */
using ModuleLoader;
using System;
using System.Collections;
using System.Collections.Generic;
using XMLParser;
using System.Reflection;
using Dispatcher.Exception;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using DBLayerDLL;

using Dispatcher_Queue;


namespace EngineLayerDLL
{
    /// <summary>
    /// Derives from CHandler and overrides HandleMessages and PreConditionCheck. The handlers
    /// either catch and log their own exceptions or leave them to the try block in HandleMessages,
    /// so the integer returned for a command does not reflect a failure inside a handler; only the
    /// sync-end precondition changes it.
    /// </summary>
    public class CContactHandler : CHandler
    {
        /// <summary>
        /// Pending requests keyed by the transaction ID string, which is the decimal text of the
        /// value GenerateId returned. Each request handler writes an entry before posting to the
        /// transport, and the matching response handler removes it after looking it up, so an entry
        /// lives from request to response. Writing uses the indexer, so a repeated ID overwrites
        /// the earlier entry instead of throwing.
        /// </summary>
        Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
        /// <summary>
        /// The three request parameter objects are created once in InitializeContactHandler and
        /// then mutated in place for every request: the event name and transaction ID, plus the
        /// group ID for member requests, are overwritten just before each serialization. They are
        /// null until that initialization runs, so a request handled before it throws and is logged
        /// by the handler's catch.
        /// </summary>
        CGetContactDetailsParams m_tGetContactParams;
        CGetGroupInfoInitParams m_tGetGroupInfoParams;
        CGetGroupMemberInfoInitParams m_tGetGroupMemberInfoParams;
        /// <summary>
        /// Created in InitializeContactHandler and used for every JSON payload this class sends to
        /// the UI: contact lists, group lists, member lists, change summaries and the single-member
        /// map-check reply.
        /// </summary>
        JavaScriptSerializer m_tJSONSerializer;
        CEngineLayer m_cEngineLayer = null;
        /// <summary>
        /// Reused for every member of an asynchronous presence notification instead of allocating
        /// one per member. HandleAsyncPresenceLocationUpdate calls setDefault on it at the start of
        /// each member, so coordinates, cell identifiers or a timestamp from the previous member
        /// cannot leak into the next posted location message.
        /// </summary>
        CDBContactMessage tContactPresenceMessage = new CDBContactMessage();
        /// <summary>
        /// Stays null until InitializeZMQ runs. Only the cell-location branch of
        /// HandleAsyncPresenceLocationUpdate sends through it; if it is still null there the send
        /// throws, the outer catch logs it, and the remaining members of that notification are not
        /// processed.
        /// </summary>
        private Disp_QueueWrapper _httpSenderWrapper = null;

        /// <summary>
        /// Set to IDLE by InitializeContactHandler; nothing else in this class assigns it.
        /// </summary>
        public ProcessState CurrentState { get; private set; }
        
        /// <summary>
        /// Only stores the engine layer, which every method uses for logging, audit, transport,
        /// database access and UI notification. The parameter objects and serializer remain null
        /// until InitializeContactHandler is called, so that call must come before the first
        /// HandleMessages.
        /// </summary>
        public CContactHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;
        }
        #region InitializationFunction
        /* Initialization Functions */

        //---------------------------------------------------------
        // FUNCTION: InitializeContactHandler
        //
        // DESCRIPTION: This function used to initialize the handler's various objects.
        //
        // PARAMETERS :
        //             
        // RETURNS: Returns 0.
        //
        // NOTES: Nil
        //---------------------------------------------------------
        public int InitializeContactHandler()
        {
          // An exception from any of these constructors is shown through ExceptionManager and
          // swallowed; the method still returns 0, so a caller cannot tell a failed initialization
          // from a successful one by the return value.
          try
          {
              this.CurrentState = ProcessState.IDLE;
              m_tGetContactParams = new CGetContactDetailsParams();
              m_tGetGroupInfoParams = new CGetGroupInfoInitParams();
              m_tGetGroupMemberInfoParams = new CGetGroupMemberInfoInitParams();
              m_tJSONSerializer = new JavaScriptSerializer();
          }
          catch (System.Exception e)
          {
              ExceptionManager.Instance.Display(e.Message, e);
          }
          return 0;
        }
        //---------------------------------------------------------
        // FUNCTION: InitializeZMQ
        //
        // DESCRIPTION: This function used to initialize the ZMQ Queue writer for HTTP lib 
        //
        // NOTES: Nil
        //---------------------------------------------------------

        public void InitializeZMQ()
        {
            // Builds the ZMQ writer that HandleAsyncPresenceLocationUpdate uses to queue
            // map-service requests for the HTTP library. It must run before the first cell-based
            // location update arrives; calling it again replaces the stored wrapper.
            _httpSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.ZMQWriter), false);
        }
        #endregion
        #region Base Class Overridden Methods
        //---------------------------------------------------------
        // FUNCTION: HandleMessages
        //
        // DESCRIPTION: Handles message based on command.
        //
        // PARAMETERS :
        //              nCommad - Command type.
        //              lpMessage - Varialbel parameters.
        // RETURNS: Returns the retcode.
        //
        // NOTES: Nil
        //---------------------------------------------------------
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            // Every handler in this class is bracketed by ENTER and EXIT debug lines;
            // MethodBase.GetCurrentMethod supplies the method name at run time, so the trace stays
            // correct if a method is renamed.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);

            try
            {
                // Nothing is processed until PreConditionCheck reports sync end. Before that,
                // every command, whatever its type, is logged on exit and answered with FAILURE,
                // and this handler does not keep it for later.
                if (PreConditionCheck() == 0)
                {
                    // The cast assumes every command reaching this handler carries a
                    // CEngineLayerMessage. Any other message type throws InvalidCastException,
                    // which the catch below logs and displays before the method still returns
                    // SUCCESS.
                    CEngineLayerMessage engineLayerMessage = (CEngineLayerMessage)tMessage;
                    // The Command values returned by the handlers are discarded; once the
                    // precondition passes, the result depends only on whether the command reached
                    // this point, not on what the handler did.
                    if (nCommand == Command.CMD_GET_ALL_CONTACTS_DETAILS_REQ)
                    {
                        HandleGetAllContactDetails(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_GET_ALL_CONTACTS_DETAILS_RESP)
                    {
                        HandleGetAllContactDetailsResponse(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_GET_ALL_GROUPS_REQ)
                    {
                        HandleGetAllGroupDetails(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_GET_ALL_GROUPS_RESP)
                    {
                        HandleGetAllGroupResponse(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_GET_GROUPMEMBER_REQ)
                    {
                        HandleGroupMemberDetails(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_GET_GROUPMEMBER_RESP)
                    {
                        HandleGroupMemberDetailResponse(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_PRESENCE_LOCATION_ASYNC_UPDATE)
                    {
                        HandleAsyncPresenceLocationUpdate(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_SIMULATOR_GPS_EXPIRY)
                    {
                        HandleGPSExpiry();
                    }
                    else if (nCommand == Command.CMD_MAP_SERVICE_CHECK_EXPIRY)
                    {
                        HandleMapServiceCheckExpiry();
                    }
                    else if (nCommand == Command.CMD_HTTP_CLIENT_RESPONSE)
                    {
                        HandleHttpClientResponse(engineLayerMessage._httpResponse);
                    }

                    // Contact and group change notifications are tested in a second if-chain after
                    // the first. Both chains compare the same nCommand against different values,
                    // so at most one handler runs per command as long as no command value is added
                    // to both chains.
                    if (nCommand == Command.CMD_CONTACT_MODIFIED)
                    {
                        HandleContactModified(engineLayerMessage.m_strMessage);
                    }
                    else if (nCommand == Command.CMD_GROUP_MODIFIED)
                    {
                        HandleGroupModified(engineLayerMessage.m_strMessage);
                    }
                }
                else
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
                    return (int)eCommonConstants.FAILURE;
                }
            }
            catch (System.Exception e)
            {
                // The exception is logged with a UTC timestamp, shown through ExceptionManager and
                // then swallowed; execution falls through to the EXIT trace and the SUCCESS
                // return.
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, System.DateTime.Now.ToUniversalTime().ToString() + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e);
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return (int)eCommonConstants.SUCCESS;
        }
        #endregion

        /// <summary>
        /// Turns a map-service reply into two outputs: a location message for the engine, flagged
        /// as an already converted location with fix type HTTPS_MAP_CHECK, and a
        /// UI_HTTP_MAP_CHECK_RESPONSE_RCVD event with code "200" whose JSON describes the same
        /// member. It returns CMD_INVALID whether or not an exception occurred, so the caller
        /// cannot detect a failure from the result.
        /// </summary>
        private Command HandleHttpClientResponse(CHTTPClientMessage response)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            Command nRetunCommand = Command.CMD_INVALID;
            try
            {
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.UI_HTTP_MAP_CHECK_RESPONSE_RCVD;
                tUIEvent.m_strCode = "200";
                tUIEvent.m_bPrersenceUpdated = false;
                CDBContactMessage tLocationMessage = new CDBContactMessage();
                tLocationMessage.m_strMDN = response._mdn;
                tLocationMessage.m_strPresenceStatus = response._presence;
                tLocationMessage.m_strLAT = response._lattitude;
                tLocationMessage.m_strLONG = response._longitude;
                tLocationMessage.m_nDispatcherID = m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID;
                // The database message keeps the reply's timestamp unchanged, while the UI copy
                // built below is converted with ToLocalTime and formatted with MapDateTimeFormat,
                // so the two outputs carry the same instant in different forms.
                tLocationMessage.m_dtDateTime = response._ts;
                tLocationMessage.m_IsConvertedLocation = true;
                tLocationMessage.m_nGPSStatus = (int)eLocationFixType.HTTPS_MAP_CHECK;
                m_cEngineLayer.postLocationMessage(tLocationMessage);

                CMemberInfo tMemberInfoMap = new CMemberInfo();
                tMemberInfoMap.MemberURI = response._mdn;
                tMemberInfoMap.PresenceStatus = response._presence;
                tMemberInfoMap.LocationInfo = new CLocationInfo();
                tMemberInfoMap.LocationInfo.LAT = response._lattitude;
                tMemberInfoMap.LocationInfo.LON = response._longitude;
                // DateTime.ToLocalTime treats a value of Unspecified kind as UTC, so _ts is read
                // as UTC here whatever kind the reply carries, unless it is explicitly marked
                // Local.
                tMemberInfoMap.LocationInfo.TimeStamp = response._ts.ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat);
                tMemberInfoMap.LocationInfo.Type = tLocationMessage.m_nGPSStatus;

                // Wrapped in a one-element array so this JSON has the same array shape as the
                // member lists serialized by the full contact and group member responses.
                CMemberInfo[] memberArray = new CMemberInfo[1];
                memberArray[0] = tMemberInfoMap;
                tUIEvent.m_strJSONString = m_tJSONSerializer.Serialize(memberArray);
                m_cEngineLayer.SendUINotification(tUIEvent);
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "ERROR TO SEND MAP EXPIRY CHECK TO UI : " + e.ToString());
                nRetunCommand = Command.CMD_INVALID;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }

        /// <summary>
        /// Forwards a map-provision expiry tick to the UI as UI_MAP_PROVISION_CHECK_EXPIRY with no
        /// code and no JSON payload. It returns CMD_INVALID on success and failure alike; a failure
        /// only produces an error log line.
        /// </summary>
        private Command HandleMapServiceCheckExpiry()
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            Command nRetunCommand = Command.CMD_INVALID;

            try
            {
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.UI_MAP_PROVISION_CHECK_EXPIRY;
                m_cEngineLayer.SendUINotification(tUIEvent);
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "ERROR TO SEND MAP EXPIRY CHECK TO UI : " + e.ToString());
                nRetunCommand = Command.CMD_INVALID;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }

        /// <summary>
        /// Handles the GPS expiry tick: the database interface returns the MDNs whose GPS has
        /// expired as a ready-made JSON string, which is forwarded to the UI unchanged and never
        /// parsed here. The same string is also written to the debug log and to the GPSEXPIRY audit
        /// category.
        /// </summary>
        private Command HandleGPSExpiry()
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            Command nRetunCommand = Command.CMD_INVALID;
           
            try
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO_LOG_MESSAGE, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "EXPIRY GPS.");
                
                // Query DB for the MDNs that have expired GPS.
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.UI_GPS_EXPIRED_INFO_EVENT;
                tUIEvent.m_strCode = "200";
                tUIEvent.m_strJSONString = m_cEngineLayer.ModuleLoader.GetDBInterface().GetGPSExpiredMDNs();
                
                // A null result means nothing is sent, logged or audited for this tick; any
                // non-null string, even an empty one, is forwarded, logged and audited.
                if (tUIEvent.m_strJSONString != null)
                {
                    // Send a notification out to UI with the MDNs.
                    m_cEngineLayer.SendUINotification(tUIEvent);
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "RECEIVED GPS EXPIRED INFORMATION. CONTACT INFORMATION: "+tUIEvent.m_strJSONString);
                    m_cEngineLayer.postAuditMessage("GPSEXPIRY", "GPS EXPIRED INFORMATION: " + tUIEvent.m_strJSONString);
                }
            }
            catch (System.Exception ex)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "RECEIVED GPS EXPIRED INFORMATION. CONTACT INFORMATION: " + ex.ToString());
                nRetunCommand = Command.CMD_INVALID;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }

        //---------------------------------------------------------
        // FUNCTION: PreConditionCheck
        //
        // DESCRIPTION: Checks whether the sync end has been received before processing.
        //
        // RETURNS: Returns 0 if mesage is valid.
        //
        // NOTES: Nil
        //---------------------------------------------------------
        public override int PreConditionCheck()
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            // Starts as FAILURE and becomes SUCCESS only when the generic handler's IsSyncEnd flag
            // is true. If reading the flag throws, for example because the generic handler is not
            // yet set, the exception is logged and FAILURE is returned, so HandleMessages drops
            // the command.
            int nRetCode = (int)eCommonConstants.FAILURE;

            try
            {
                if (m_cEngineLayer.m_tGenericHandler.IsSyncEnd)
                {
                    nRetCode = (int)eCommonConstants.SUCCESS;
                }
                else
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, " ", "Invalid Opeartion. SYNC END NOT RECEIVED.");
                }
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e);
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            return nRetCode;
        }
        //---------------------------------------------------------
        // FUNCTION: HandleGetAllContactDetails
        //
        // DESCRIPTION: Send the contacts request to server.
        //
        // PARAMETERS:
        //              m_msgBody - Message body (not used).
        //              
        // RETURNS: Returns the next commmand to process
        //
        // NOTES: Nil
        //---------------------------------------------------------
        private Command HandleGetAllContactDetails(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            Command nRetunCommand;
            try
            {
                // msgBody is ignored; the request sent to the server consists only of this event
                // name and a freshly generated transaction ID.
                m_tGetContactParams.m_strEvent = "get_all_contacts_req";
                // GenerateId supplies a numeric ID used three ways: as the transaction ID inside
                // the XML, as the key in the pending map, and as the correlation ID for audit and
                // transport. The response handler turns the echoed ID back into a number with
                // Convert.ToInt64, so it must stay a plain decimal string.
                long internalId = m_cEngineLayer.GenerateId();
                m_tGetContactParams.m_strTxnId = Convert.ToString(internalId);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, m_tGetContactParams.m_strTxnId, "REQUEST TO GET CONTACT DETAILS.");
                m_cEngineLayer.postAuditMessage("CONTACTFETCHING", "REQUEST TO GET ALL CONTACT DETAILS.", internalId);

                // The pending entry is recorded before serialization and the transport post. If
                // either of those throws, the entry stays in the map with no request sent and no
                // timer started, and the only trace is the error log line in the catch.
                CTransactionTask tTask = new CTransactionTask();
                tTask.m_nTransactionTask = Command.CMD_GET_CONTACTS_REQ;
                m_mapOfTransactionIDtoTask[m_tGetContactParams.m_strTxnId] = tTask;

                byte[] arrBuf = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerializeGetContactsDetailsReqMessage(m_tGetContactParams);
                m_cEngineLayer.postTransportNotification(Command.CMD_GET_CONTACTS_REQ, arrBuf, internalId);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, m_tGetContactParams.m_strTxnId, "REQUEST TO GET CONTACT DETAILS: POSTED EVENT TO TRANSPORT LAYER.");
                nRetunCommand = Command.CMD_INVALID;

                // The timer starts only after the post succeeded and is keyed by
                // CMD_GET_ALL_CONTACTS_DETAILS_REQ, not the transport command
                // CMD_GET_CONTACTS_REQ; HandleGetAllContactDetailsResponse stops the timer under
                // the same key, so the two must stay identical.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_GET_ALL_CONTACTS_DETAILS_REQ, true);
            }
            catch (System.Exception e)
            {
                // On failure only an error log line is written; the UI is not notified, so nothing
                // reports the failed request beyond the log.
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, m_tGetContactParams.m_strTxnId, "REQUEST TO GET CONTACT DETAILS: FAILED" + e.ToString());
                nRetunCommand = Command.CMD_INVALID;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }
        //---------------------------------------------------------
        // FUNCTION: HandleGetAllContactDetailsResponse
        //
        // DESCRIPTION: Process the response for contact request.
        //
        // PARAMETERS:
        //              m_msgBody - Contains the XML message.
        //              
        // RETURNS: Returns next command
        //
        // NOTES: Nil
        //---------------------------------------------------------
        private Command HandleGetAllContactDetailsResponse(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            // The timer is stopped before decoding, so even a reply that fails to decode or
            // carries an unknown transaction ID cancels the pending timeout.
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_GET_ALL_CONTACTS_DETAILS_REQ);

            Command nRetunCommand = Command.CMD_INVALID;
            try
            {
                // A decode failure, a transaction ID that Convert.ToInt64 cannot parse, or a
                // missing header or status element all throw into the catch below, which logs the
                // failure and returns CMD_INVALID without notifying the UI.
                CGetContactReqResponse tGetContactsReqResp = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CGetContactReqResponse>(msgBody);

                string strTransactionID = tGetContactsReqResp.tHeader.TransactionID;
                long internalId = Convert.ToInt64(strTransactionID);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, strTransactionID, "REQUEST TO GET CONTACT DETAILS. RESPONSE:" + tGetContactsReqResp.tDispatcherBody.tDispatcherStatus.Description);
                m_cEngineLayer.postAuditMessage("CONTACTFETCHING", "REQUEST TO GET ALL CONTACT DETAILS. RESPONSE:" + tGetContactsReqResp.tDispatcherBody.tDispatcherStatus.Description, internalId);
                
                CTransactionTask tTask = m_mapOfTransactionIDtoTask[strTransactionID];
                if (tTask == null)
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, strTransactionID, "GET CONTACT DETAILS. TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    // The entry is removed before the status switch, so a non-200 reply also
                    // clears the pending transaction and a repeated reply with the same ID is no
                    // longer matched.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);

                    switch (tGetContactsReqResp.tDispatcherBody.tDispatcherStatus.Code)
                    {
                        // A 200 reply rebuilds the stored contact set in a fixed order:
                        // SetContactDeActivation runs first, every listed member is then written
                        // with CONTACT_ACTIVE, and only after the loop do DeleteContactInfoIntoDB
                        // and DeleteInvalidLocalGrpMembers run. Moving either of the later calls
                        // ahead of the loop would run them before the members from this reply had
                        // been written.
                        case "200":
                            {
                                m_cEngineLayer.ModuleLoader.GetDBInterface().SetContactDeActivation();

                                // One message object serves every member. setDefault at the top of
                                // each pass clears the previous member's fields, including the
                                // location values the database call fills in, so a member without
                                // a stored position does not inherit the previous member's.
                                CDBContactMessage CONTACT_MSG = new CDBContactMessage();
                                for (int nOIdx = 0; nOIdx < tGetContactsReqResp.tDispatcherBody.Member.Length; nOIdx++)
                                {
                                    CONTACT_MSG.setDefault();
                                    CONTACT_MSG.m_strName = tGetContactsReqResp.tDispatcherBody.Member[nOIdx].MemberName;
                                    CONTACT_MSG.m_strMDN = tGetContactsReqResp.tDispatcherBody.Member[nOIdx].MemberURI;
                                    CONTACT_MSG.m_strPresenceStatus = tGetContactsReqResp.tDispatcherBody.Member[nOIdx].PresenceStatus;
                                    // Enum.Parse throws ArgumentException for a MemberCorp or
                                    // ClientType name that the enum does not define. That ends the
                                    // loop through the catch: the deactivation has already run,
                                    // members before the bad one are written, the cleanup calls
                                    // after the loop are skipped, and no UI event is sent.
                                    CONTACT_MSG.memberCorp = (MemberCorp)Enum.Parse(typeof(MemberCorp), tGetContactsReqResp.tDispatcherBody.Member[nOIdx].MemberCorp);
                                    CONTACT_MSG.clientType = (ClientType)Enum.Parse(typeof(ClientType), tGetContactsReqResp.tDispatcherBody.Member[nOIdx].ClientType);
                                    CONTACT_MSG.m_IsActivated = (int)eContactConstant.CONTACT_ACTIVE;
                                    CONTACT_MSG.m_nDispatcherID = m_cEngineLayer.GetDispatcherID();

                                    // The normalized display number is written onto the decoded
                                    // member, not the database message, so it appears in the JSON
                                    // sent to the UI while the database keeps the raw MemberURI.
                                    tGetContactsReqResp.tDispatcherBody.Member[nOIdx].PhoneNumber = m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(tGetContactsReqResp.tDispatcherBody.Member[nOIdx].MemberURI);
                                    // Passed by ref: after the call the code reads
                                    // _localTimeStamp, m_strLAT, m_strLONG and m_nGPSStatus from
                                    // the same object, so the database layer is what supplies the
                                    // stored location for this member.
                                    m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyContactInfoAtDB(ref CONTACT_MSG);

                                    // Only members for which the database returned a non-empty
                                    // local timestamp get a fresh LocationInfo built from the
                                    // stored values; other members keep whatever LocationInfo the
                                    // decoded reply carried.
                                    if (string.IsNullOrEmpty(CONTACT_MSG._localTimeStamp) == false)
                                    {
                                        tGetContactsReqResp.tDispatcherBody.Member[nOIdx].LocationInfo = new CLocationInfo();
                                        tGetContactsReqResp.tDispatcherBody.Member[nOIdx].LocationInfo.LAT = CONTACT_MSG.m_strLAT;
                                        tGetContactsReqResp.tDispatcherBody.Member[nOIdx].LocationInfo.LON = CONTACT_MSG.m_strLONG;
                                        tGetContactsReqResp.tDispatcherBody.Member[nOIdx].LocationInfo.TimeStamp = CONTACT_MSG._localTimeStamp;
                                        tGetContactsReqResp.tDispatcherBody.Member[nOIdx].LocationInfo.Type = CONTACT_MSG.m_nGPSStatus;
                                    }
                                }

                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteContactInfoIntoDB();

                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteInvalidLocalGrpMembers();

                                CUIEvent tUIEvent = new CUIEvent();
                                tUIEvent.m_strCode = "200";
                                tUIEvent.m_nEvent = UINotificationEvent.UI_CONTACTS_RESPONSE_SUCCESS;
                                // The JSON is taken from the decoded Member array after the loop,
                                // so it includes the normalized PhoneNumber and any LocationInfo
                                // added above. The same string is written to the CONTACTS audit
                                // category under the request's ID.
                                tUIEvent.m_strJSONString = m_tJSONSerializer.Serialize(tGetContactsReqResp.tDispatcherBody.Member);
                                m_cEngineLayer.postAuditMessage("CONTACTS", "REQUEST TO GET ALL CONTACT DETAILS. CONTACTS:"+tUIEvent.m_strJSONString, internalId);

                                m_cEngineLayer.SendUINotification(tUIEvent);

                                // Runs last, after the UI notification, once the contact table
                                // holds the list from this reply.
                                m_cEngineLayer.ModuleLoader.GetDBInterface().OnDemandValidateforActiveContacts();
                            }
                            break;
                        default:
                            {
                                // Any status other than "200" is reported with the same
                                // UI_CONTACTS_RESPONSE_SUCCESS event type but code "400" and an
                                // empty payload; the database is left untouched in that case.
                                m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CONTACTS_RESPONSE_SUCCESS, "400", "");
                            }
                            break;
                    }
                }
                nRetunCommand = Command.CMD_INVALID;
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, " ", "REQUEST TO HANDLE CONTACT DETAILS RESPONSE: FAILED" + e.ToString());
                nRetunCommand = Command.CMD_INVALID;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }
        //---------------------------------------------------------
        // FUNCTION: HandleGetAllGroupDetails
        //
        // DESCRIPTION: Send the groups request to server.
        //
        // PARAMETERS:
        //              msgBody - Message body (not used).
        //              
        // RETURNS: Returns the next command.
        //
        // NOTES: Nil
        //---------------------------------------------------------
        private Command HandleGetAllGroupDetails(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            Command nRetunCommand;
            try
            {
                // Same request pattern as the contacts request, using its own parameter object;
                // CMD_GET_ALL_GROUPS_REQ serves as both the transport command and the timer key.
                // msgBody is ignored.
                m_tGetGroupInfoParams.m_strEvent = "get_all_groups_req";
                long internalId = m_cEngineLayer.GenerateId();
                m_tGetGroupInfoParams.m_strTxnId = Convert.ToString(internalId);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, m_tGetGroupInfoParams.m_strTxnId, "REQUEST TO GET GROUP DETAILS.");
                m_cEngineLayer.postAuditMessage("GROUPS", "REQUEST TO GET GROUP DETAILS.", internalId);

                CTransactionTask tTask = new CTransactionTask();
                tTask.m_nTransactionTask = Command.CMD_GET_CONTACTS_REQ;
                m_mapOfTransactionIDtoTask[m_tGetGroupInfoParams.m_strTxnId] = tTask;

                byte[] arrBuf = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerializeGetGroupInfoReq(m_tGetGroupInfoParams);
                m_cEngineLayer.postTransportNotification(Command.CMD_GET_ALL_GROUPS_REQ, arrBuf, internalId);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, m_tGetGroupInfoParams.m_strTxnId, "REQUEST TO GET GROUP DETAILS. SENT TO TRANSPORT LAYER.");
                nRetunCommand = Command.CMD_INVALID;

                // Started only after a successful post; HandleGetAllGroupResponse stops it under
                // the same CMD_GET_ALL_GROUPS_REQ key.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_GET_ALL_GROUPS_REQ, true);
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, " ", "REQUEST TO GET GROUP DETAILS. FAILED :" + e.ToString());
                nRetunCommand = Command.CMD_INVALID;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }
        //---------------------------------------------------------
        // FUNCTION: HandleGetAllGroupResponse
        //
        // DESCRIPTION: Process the response for groups request.
        //
        // PARAMETERS:
        //              msgBody - Contains the XML message.
        //              
        // RETURNS: Returns the next command.
        //
        // NOTES: Nil
        //---------------------------------------------------------
        private Command HandleGetAllGroupResponse(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            // Stopped before decoding, so a reply that cannot be decoded still cancels the pending
            // group-list timeout.
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_GET_ALL_GROUPS_REQ);

            Command nRetunCommand = Command.CMD_INVALID;
            try
            {
                CGetGroupInfoReqResponse tGetGroupInfoReqResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CGetGroupInfoReqResponse>(msgBody);

                string strTransactionID = tGetGroupInfoReqResponse.tHeader.TransactionID;
                long internalId = Convert.ToInt64(strTransactionID);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, strTransactionID, "GETALLGROUPRESPONSE RECEIVED. DESCRIPTION: " + tGetGroupInfoReqResponse.tGetGroupInfoReqBody.tDispatcherStatus.Description);
                m_cEngineLayer.postAuditMessage("GROUPS", "RECEIVED GROUP INFO DETAILS", internalId);

                CTransactionTask tTask = m_mapOfTransactionIDtoTask[strTransactionID];
                if (tTask == null)
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, strTransactionID, "GETALLGROUPRESPONSE RECEIVED. TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    // Removed before the status switch, so a non-200 reply also ends the pending
                    // transaction.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);

                    switch (tGetGroupInfoReqResponse.tGetGroupInfoReqBody.tDispatcherStatus.Code)
                    {
                        case "200":
                            {
                                // DeleteGroupInfo runs before any group from this reply is
                                // written, so whatever it clears is rebuilt only from this reply;
                                // an exception later in the loop leaves the store with just the
                                // groups written so far.
                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteGroupInfo();
                                // Only GroupID and GroupName are set on each pass; the same object
                                // is handed by ref to ModifyGroupInfoAtDB for every non-broadcast
                                // group.
                                CDBGroupMessage CONTACT_GRP_MSG = new CDBGroupMessage();

                                List<BroadcastGroup> broadcastGroupList = new List<BroadcastGroup>();
                                foreach (CGroupInfo groupInfo in tGetGroupInfoReqResponse.tGetGroupInfoReqBody.groupInfo)
                                {
                                    CONTACT_GRP_MSG.m_strGroupID = groupInfo.GroupID;
                                    CONTACT_GRP_MSG.m_strGroupName = groupInfo.GroupName;

                                    // A group whose GroupAttributeType equals "BROADCAST" exactly,
                                    // case included, is collected for a single SetBroadcastGroups
                                    // call after the loop; every other group is written to the
                                    // group table one by one as it is met.
                                    if (groupInfo.GroupAttributeType == "BROADCAST")
                                    {
                                        broadcastGroupList.Add(new BroadcastGroup { GroupID = groupInfo.GroupID, GroupName = groupInfo.GroupName, IsDeleted = false, IsSelected=false, MemberCount = Convert.ToInt32(groupInfo.MemberCount) });
                                    }
                                    else
                                    {
                                        m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyGroupInfoAtDB(ref CONTACT_GRP_MSG);
                                    }
                                }

                                // Called even when the reply listed no broadcast groups, in which
                                // case it receives an empty list. PopulateGroupNames follows once
                                // both kinds of group have been stored.
                                m_cEngineLayer.ModuleLoader.GetDBInterface().SetBroadcastGroups(broadcastGroupList);
                                m_cEngineLayer.ModuleLoader.GetDBInterface().PopulateGroupNames();
                                
                                CUIEvent tUIEvent = new CUIEvent();
                                tUIEvent.m_nEvent = UINotificationEvent.UI_GROUP_GET_RESPONSE_SUCCESS;
                                tUIEvent.m_strCode = "200";
                                // The UI JSON leaves out broadcast groups with the same exact
                                // "BROADCAST" comparison, so it lists exactly the groups that were
                                // passed to ModifyGroupInfoAtDB.
                                tUIEvent.m_strJSONString = m_tJSONSerializer.Serialize(tGetGroupInfoReqResponse.tGetGroupInfoReqBody.groupInfo.Where(obj => obj.GroupAttributeType != "BROADCAST"));
                                m_cEngineLayer.postAuditMessage("GROUPS", "RECEIVED GROUP INFO DETAILS. GROUP INFO:" + tUIEvent.m_strJSONString, internalId);

                                m_cEngineLayer.SendUINotification(tUIEvent);
                            }
                            break;
                        default:
                            {
                                // A non-200 status sends the success event type with code "400"
                                // and an empty payload, and changes nothing in the database.
                                m_cEngineLayer.SendUINotification(UINotificationEvent.UI_GROUP_GET_RESPONSE_SUCCESS, "400", "");
                            }
                            break;
                    }
                }
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, " ", "GETALLGROUPRESPONSE RECEIVED. PROCESSING FAILED: " + e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }

        //---------------------------------------------------------
        // FUNCTION: HandleGroupMemberDetails
        //
        // DESCRIPTION: Send the Group member request to server.
        //
        // PARAMETERS:
        //              msgBody - Contains the group ID.
        //              
        // RETURNS: Returns the next command.
        //
        // NOTES: Nil
        //---------------------------------------------------------
        private Command HandleGroupMemberDetails(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            Command nRetunCommand;
            try
            {
                m_tGetGroupMemberInfoParams.m_strEvent = "get_group_req";
                long internalId = m_cEngineLayer.GenerateId();
                m_tGetGroupMemberInfoParams.m_strTxnId = Convert.ToString(internalId);
                // msgBody is taken as the group ID and copied into the request unchanged; nothing
                // checks it for null or empty before serialization.
                m_tGetGroupMemberInfoParams.m_strGroupID = msgBody;

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, m_tGetGroupMemberInfoParams.m_strTxnId, "REQUEST TO GET GROUP MEMBER DETAILS.");
                m_cEngineLayer.postAuditMessage("GROUPMEMBERFETCHING", "REQUEST TO GET GROUP MEMBER DETAILS.", internalId);

                CTransactionTask tTask = new CTransactionTask();
                tTask.m_nTransactionTask = Command.CMD_GET_CONTACTS_REQ;
                m_mapOfTransactionIDtoTask[m_tGetGroupMemberInfoParams.m_strTxnId] = tTask;

                byte[] arrBuf = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerializeGetGroupMemberInfoReq(m_tGetGroupMemberInfoParams);
                m_cEngineLayer.postTransportNotification(Command.CMD_GET_GROUPMEMBER_REQ, arrBuf, internalId);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, m_tGetGroupMemberInfoParams.m_strTxnId, "REQUEST TO GET GROUP MEMBER DETAILS. SENT TO TRANSPORT LAYER.");
                nRetunCommand = Command.CMD_INVALID;

                // Started only after a successful post; HandleGroupMemberDetailResponse stops it
                // under the same CMD_GET_GROUPMEMBER_REQ key.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_GET_GROUPMEMBER_REQ, true);
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, " ", "GETGROUPMEMBERS. PROCESSING FAILED: " + e.ToString());
                nRetunCommand = Command.CMD_INVALID;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }
        //---------------------------------------------------------
        // FUNCTION: HandleGroupMemberDetailResponse
        //
        // DESCRIPTION: Process the response for group member request.
        //
        // PARAMETERS:
        //              msgBody - Contains the XML message.
        //              
        // RETURNS: Returns the next command.
        //
        // NOTES: Nil
        //---------------------------------------------------------
        private Command HandleGroupMemberDetailResponse(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            // Stopped before decoding, so a malformed member reply still cancels the pending
            // timeout.
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_GET_GROUPMEMBER_REQ);

            Command nRetunCommand = Command.CMD_INVALID; //default
            try
            {
                CGetGroupMemberReqResponse tGetGroupMemberInfoReqResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CGetGroupMemberReqResponse>(msgBody);

                string strTransactionID = tGetGroupMemberInfoReqResponse.tHeader.TransactionID;
                long internalId = Convert.ToInt64(strTransactionID);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, strTransactionID, "RECEIVED GROUPMEMBERINFO DETAILS.");
                m_cEngineLayer.postAuditMessage("GROUPMEMBERFETCHING", "RECEIVED GROUPMEMBERINFO RESPONSE DETAILS.", internalId);

                CTransactionTask tTask = m_mapOfTransactionIDtoTask[strTransactionID];
                if (tTask == null)
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, strTransactionID, "TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    // Removed before the status switch, so a non-200 reply also clears the pending
                    // transaction.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);

                    switch (tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.tGetMemberInfoReqRespStatus.Code)
                    {
                        case "200":
                            {
                                // One message object is reused for every member; after the loop it
                                // still holds the group ID together with the last member's fields,
                                // and that object is what DeleteGroupMemberInfo receives.
                                CDBGroupMessage CONTACT_GRP_MSG = new CDBGroupMessage();
                                for (int nOIdx = 0; nOIdx < tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo.Length; nOIdx++)
                                {
                                    CONTACT_GRP_MSG.m_strGroupID = tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.GroupID;
                                    CONTACT_GRP_MSG.m_strGroupMemberName = tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo[nOIdx].Name;
                                    CONTACT_GRP_MSG.m_strGroupMemberURI = tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo[nOIdx].URI;
                                    // The normalized display number is written onto the decoded
                                    // member so that it appears in the JSON sent to the UI; the
                                    // database write uses the raw URI.
                                    tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo[nOIdx].PhoneNumber = m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo[nOIdx].URI);

                                    CONTACT_GRP_MSG.memberCorp = (MemberCorp)Enum.Parse(typeof(MemberCorp), tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo[nOIdx].MemberCorp);
                                    CONTACT_GRP_MSG.clientType = (ClientType)Enum.Parse(typeof(ClientType), tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo[nOIdx].ClientType);

                                    m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyGroupMemberInfo(ref CONTACT_GRP_MSG);
                                }

                                // Runs once, after every member has gone through
                                // ModifyGroupMemberInfo, with the group ID the loop set on the
                                // shared message.
                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteGroupMemberInfo(ref CONTACT_GRP_MSG);

                                CUIEvent tUIEvent = new CUIEvent();
                                tUIEvent.m_nEvent = UINotificationEvent.UI_GROUP_MEMBER_GET_RESPONSE_SUCCESS;
                                tUIEvent.m_strCode = "200";
                                // GroupMemberDetailInfo refers to the decoded groupInfo object
                                // itself, so assigning its member array below also replaces the
                                // array on the decoded response.
                                CGroupMemberDetailInfo GroupMemberDetailInfo = tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo;
                                // The UI list keeps a member only when its ClientType is not among
                                // GetUnLocatableClients and its MemberCorp parses to
                                // MEMBER_CORP_PUBLIC, while the database writes above already took
                                // every member. A ClientType or MemberCorp name the enums lack
                                // throws here, so no 200 event is sent although the database was
                                // updated.
                                GroupMemberDetailInfo.groupMemberInfo = tGetGroupMemberInfoReqResponse.tGetGroupMemberInfoReqBody.groupInfo.groupMemberInfo.Where(x => ((m_cEngineLayer.ModuleLoader.GetUnLocatableClients().Contains((ClientType)Enum.Parse(typeof(ClientType), x.ClientType.ToString())) == false) && (m_cEngineLayer.ModuleLoader.GetUnLocatableClients().Contains((ClientType)Enum.Parse(typeof(ClientType), x.ClientType.ToString())) == false)) && (((MemberCorp)Enum.Parse(typeof(MemberCorp), x.MemberCorp)) == MemberCorp.MEMBER_CORP_PUBLIC)).ToArray();
                                tUIEvent.m_strJSONString = m_tJSONSerializer.Serialize(GroupMemberDetailInfo);
                                m_cEngineLayer.postAuditMessage("GROUPMEMBERFETCHING", "GROUPMEMBERINFO DETAILS. " + tUIEvent.m_strJSONString, internalId);
                                m_cEngineLayer.SendUINotification(tUIEvent);
                            }
                            break;
                        default:
                            {
                                // A non-200 status sends the success event type with code "400"
                                // and no JSON; the stored members are left as they were.
                                CUIEvent tUIEvent = new CUIEvent();
                                tUIEvent.m_nEvent = UINotificationEvent.UI_GROUP_MEMBER_GET_RESPONSE_SUCCESS;
                                tUIEvent.m_strCode = "400";
                                m_cEngineLayer.SendUINotification(tUIEvent);
                            }
                            break;
                    }
                }
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "GROUPMEMBERINFO DETAILS RESPONSE. FAILED: " + e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }

        /// <summary>
        /// Parses a timestamp of twelve digits in yyMMddHHmmss form followed by a sign and an hhmm
        /// offset, and returns the matching UTC time. For example, a clock part of 103000 with
        /// suffix +0530 parses to 10:30:00 and returns 05:00:00 on the same day, while suffix -0400
        /// gives 14:30:00. The result's Kind is Unspecified because ParseExact is given no style.
        /// </summary>
        private DateTime ConvertLastGPSTimeToUTC(string value)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            // The date digits carry no sign, so splitting on the offset sign leaves the local time
            // in element 0 and the offset in element 1. A string with neither '+' nor '-' yields a
            // single element, and reading element 1 below throws IndexOutOfRangeException to the
            // caller.
            bool isPlusTimeZone = value.Contains("+");
            String[] arrString = value.Split(isPlusTimeZone == true ? '+' : '-');

            DateTime dt = DateTime.ParseExact(arrString[0], "yyMMddHHmmss", CultureInfo.InvariantCulture);

            // Substring(0, 2) and Substring(2, 2) need at least four offset digits; a shorter
            // offset throws ArgumentOutOfRangeException, and any digits beyond the fourth are
            // ignored.
            int hours = Convert.ToInt32(arrString[1].Substring(0, 2));
            int minutes = Convert.ToInt32(arrString[1].Substring(2, 2));

            // A minus offset means the local time is behind UTC, so the offset is added; a plus
            // offset is subtracted. Either way the hours and minutes move in the same direction.
            if (isPlusTimeZone == false)
            {
                dt = dt.AddHours(hours);
                dt = dt.AddMinutes(minutes);
            }
            else // Plus
            {
                dt = dt.AddHours(hours * -1);
                dt = dt.AddMinutes(minutes * -1);
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return dt;
        }
        private DateTime ConvertLastGPSTime(string value)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            bool isPlusTimeZone = value.Contains("+");
            String[] arrString = value.Split(isPlusTimeZone == true ? '+' : '-');

            DateTime dt = DateTime.ParseExact(arrString[0], "yyMMddHHmmss", CultureInfo.InvariantCulture);

            int hours = Convert.ToInt32(arrString[1].Substring(0, 2));
            int minutes = Convert.ToInt32(arrString[0].Substring(2, 2));
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return dt;
        }
        /// <summary>
        /// Processes each member of an asynchronous presence and location notification on its own.
        /// A member with a non-empty URI and both LAT and LON present takes the GPS path;
        /// otherwise, if all four cell fields are present, it takes the cell path; a member
        /// matching neither is skipped without a log line. An exception on one member ends the
        /// loop, so the remaining members of that notification are lost to the catch.
        /// </summary>
        private Command HandleAsyncPresenceLocationUpdate(string strMsgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);

            Command nRetunCommand = Command.CMD_INVALID;
            try
            {
                CContactPresenceLocationNotify contactPresenceLocationNotify = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CContactPresenceLocationNotify>(strMsgBody);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO_LOG_MESSAGE, "", "RECEIVED ASYNC LOCATION AND PRESENCE INFORMATION.");

                for (int nOIdx = 0; nOIdx < contactPresenceLocationNotify.tContactPresenceLocationBody.Member.Length; nOIdx++)
                {
                    // Reset for every member, including those that are skipped, so the shared
                    // message never carries another member's location, cell identifiers or time
                    // into a posted message.
                    tContactPresenceMessage.setDefault();

                    if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].MemberURI != null && contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].MemberURI.CompareTo("") != 0)
                    {
                        // A null LAT or LON sends the member to the cell-field check below.
                        // Non-null but empty values do match this branch, and then the inner test
                        // posts nothing for that member.
                        if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAT != null &&
                            contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LON != null)
                        {
                            if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAT.CompareTo("") != 0
                            && contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LON.CompareTo("") != 0)
                            {
                                tContactPresenceMessage.m_strMDN = contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].MemberURI;
                                tContactPresenceMessage.m_strPresenceStatus = contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].PresenceStatus;
                                // The converted decimal-degree strings are written back into the
                                // decoded member as well as into the database message. A
                                // conversion failure returns an empty string, and that empty value
                                // is still posted.
                                contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAT = ConvertLatRepresentation(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAT);
                                tContactPresenceMessage.m_strLAT = contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAT;
                                contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LON = ConvertLongitudeRepresentation(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LON);
                                tContactPresenceMessage.m_strLONG = contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LON;
                                tContactPresenceMessage.m_nDispatcherID = m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID;
                                // A timestamp of "NA" leaves m_dtDateTime and m_nGPSStatus at
                                // their setDefault values. Otherwise the time is converted to UTC,
                                // the member's timestamp is rewritten in local time with
                                // MapDateTimeFormat, and the fix type becomes
                                // LOCATION_UPDATED_WITH_GPS on both the message and the member.
                                if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.TimeStamp.CompareTo("NA") != 0)
                                {
                                    tContactPresenceMessage.m_dtDateTime = ConvertLastGPSTimeToUTC(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.TimeStamp);
                                    // ToLocalTime treats the Unspecified kind returned by
                                    // ConvertLastGPSTimeToUTC as UTC, which matches the conversion
                                    // just done, so the displayed time is the device's clock time
                                    // shifted to this machine's zone.
                                    contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.TimeStamp = tContactPresenceMessage.m_dtDateTime.ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat);
                                    tContactPresenceMessage.m_nGPSStatus = (int)eLocationFixType.LOCATION_UPDATED_WITH_GPS;
                                    contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.Type = tContactPresenceMessage.m_nGPSStatus;
                                }
                                
                                m_cEngineLayer.postLocationMessage(tContactPresenceMessage);
                            }
                        }
                        else if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.MCC != null &&
                            contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.MNC != null &&
                            contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.CellID != null &&
                            contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAC != null)
                        {
                            // A cell field equal to "NA" keeps its setDefault value. Any other
                            // non-numeric value makes Convert.ToInt32 throw, which ends processing
                            // of this and all later members.
                            if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.CellID.CompareTo("NA") != 0)
                            {
                                tContactPresenceMessage.m_nCellID = Convert.ToInt32(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.CellID);
                            }
                            if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAC.CompareTo("NA") != 0)
                            {
                                tContactPresenceMessage.m_nLAC = Convert.ToInt32(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.LAC);
                            }
                            if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.MCC.CompareTo("NA") != 0)
                            {
                                tContactPresenceMessage.m_nMCC = Convert.ToInt32(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.MCC);
                            }
                            if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.MNC.CompareTo("NA") != 0)
                            {
                                tContactPresenceMessage.m_nMNC = Convert.ToInt32(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.MNC);
                            }

                            tContactPresenceMessage.m_strMDN = contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].MemberURI;
                            tContactPresenceMessage.m_strPresenceStatus = contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].PresenceStatus;
                            tContactPresenceMessage.m_nDispatcherID = m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID;
                            if (contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.TimeStamp.CompareTo("NA") != 0)
                            {
                                // Unlike the GPS path, no fix type is assigned here, so
                                // m_nGPSStatus keeps its setDefault value when the cell-based
                                // location is posted.
                                tContactPresenceMessage.m_dtDateTime = ConvertLastGPSTimeToUTC(contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.TimeStamp);
                                contactPresenceLocationNotify.tContactPresenceLocationBody.Member[nOIdx].LocationInfo.TimeStamp = tContactPresenceMessage.m_dtDateTime.ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat);
                            }
                            m_cEngineLayer.postLocationMessage(tContactPresenceMessage);

                            // The map-service request is queued only when the HTTP interface
                            // reports the server reachable; otherwise the cell data reaches only
                            // the location message posted above.
                            if (m_cEngineLayer.ModuleLoader.GetHTTPInterface().IsHTTPServerReachable())
                            {
                                // The request carries the MDN, cell identifiers, time and presence
                                // but no coordinates; HandleHttpClientResponse reads _lattitude
                                // and _longitude from the CHTTPClientMessage it receives.
                                CHTTPClientMessage clientMessage = new CHTTPClientMessage();
                                clientMessage._mdn = tContactPresenceMessage.m_strMDN;
                                clientMessage._lac = tContactPresenceMessage.m_nLAC;
                                clientMessage._cellId = tContactPresenceMessage.m_nCellID;
                                clientMessage._mcc = tContactPresenceMessage.m_nMCC;
                                clientMessage._mnc = tContactPresenceMessage.m_nMNC;
                                clientMessage._ts = tContactPresenceMessage.m_dtDateTime;
                                clientMessage._presence = tContactPresenceMessage.m_strPresenceStatus;
                                Disp_QueueMessage queueMessage = new Disp_QueueMessage();
                                // The body is the CHTTPClientMessage itself, labelled
                                // "EngineNotification" and tagged with the
                                // HTTP_MAP_SERVICE_UPDATE_REQUEST code in AppSpecific.
                                queueMessage.QueueMessageFormat.Label = "EngineNotification";
                                queueMessage.QueueMessageFormat.AppSpecific = (int)eInterNotification.HTTP_MAP_SERVICE_UPDATE_REQUEST;
                                queueMessage.QueueMessageFormat.Body = clientMessage;
                                // _httpSenderWrapper is null unless InitializeZMQ has run; in that
                                // case this call throws and the outer catch ends the loop for the
                                // remaining members.
                                _httpSenderWrapper.SendMessage(queueMessage);
                            }
                        }
                    }
                    else
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "PRESNECE UPDATION. NO URI INFORMATION.");
                    }
                }
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "RECEIVED ASYNC LOCATION AND PRESENCE INFORMATION. FAILED TO PROCESS: " + e.ToString());
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return nRetunCommand;
        }
        /// <summary>
        /// Converts a latitude written as degrees:minutes:seconds, optionally ending in a direction
        /// letter, into a signed decimal-degree string. For example "12:30:36N" is lower-cased to
        /// "12:30:36n" and gives 12000000 + 30000000/60 + 36000000/3600 = 12510000 millionths,
        /// printed as "12.51"; with an "s" suffix the result is "-12.51". Empty input, "NA" or any
        /// parse failure returns an empty string.
        /// </summary>
        private string ConvertLatRepresentation(string strLatRespresentation)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            // Lower-casing and trimming happen before the try, so a null argument throws to the
            // caller; the caller checks LAT for null before calling.
            strLatRespresentation = strLatRespresentation.ToLower().Trim();
            string strLat = "";

            try
            {
                if (!string.IsNullOrEmpty(strLatRespresentation) && strLatRespresentation.ToUpper() != "NA")
                {

                    // Exactly three colon-separated parts are expected. With fewer, an index
                    // access throws, the catch logs it, and the method returns the empty string
                    // because strLat is assigned only at the end.
                    string[] arrString = strLatRespresentation.Split(':');
                    int nSign = +1; // default + sign (+lat)
                    // Degrees and minutes are parsed with the en-US number format, so the decimal
                    // separator is a dot regardless of the machine's culture.
                    decimal JustDegree = Convert.ToDecimal(arrString[0], CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    decimal ArcMinute = Convert.ToDecimal(arrString[1], CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    string Direction = String.Empty; // empty when no direction char is present
                    decimal ArcSecond = 0;

                    // Matches when the string contains n, s, w or e anywhere. The last character
                    // of the seconds part is then taken as the direction and removed before the
                    // seconds are parsed.
                    if (Regex.IsMatch(strLatRespresentation, "^.*[n|s|w|e]"))
                    {
                        Direction = arrString[2].Substring(arrString[2].Length - 1); // Direction char (n/s/e/w)
                        ArcSecond = Convert.ToDecimal((arrString[2].Substring(0, arrString[2].Length - 1)), CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    }
                    else
                    {
                        ArcSecond = Convert.ToDecimal(arrString[2]);
                    }

                    // Only the degrees decide the sign; the minutes and seconds are used as
                    // magnitudes below, whatever sign they were written with.
                    if (JustDegree < 0)
                    {
                        nSign = -1; // negative lati
                    }

                    // round to 6 decimal places
                    decimal dJDegInMill = Math.Abs((Math.Round(JustDegree * 1000000))); // take the modulus || Math.Abs || (Math.Round())
                    decimal dArcMinInMill = Math.Abs(Math.Round((ArcMinute * 1000000))); // take the modulus
                    decimal dArcSecInMill = Math.Abs(Math.Round((ArcSecond * 1000000))); // take the modulus

                    // Each part is first rounded to millionths, the minutes divided by 60 and the
                    // seconds by 3600, then the sum is rounded again, signed and scaled back, so
                    // the result keeps at most six decimal places.
                    strLat = Convert.ToString(((Math.Round((dJDegInMill + (dArcMinInMill / 60) + (dArcSecInMill / 3600)))) * nSign) / 1000000, CultureInfo.GetCultureInfo("en-US").NumberFormat);

                    // Only a southern direction flips the sign, by prefixing "-"; a north, east or
                    // west letter leaves the value as computed.
                    switch (Direction)
                    {
                        case "S":
                        case "s":
                            strLat = "-" + strLat;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, e.ToString());
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            return strLat;
        }
        /// <summary>
        /// Same conversion as ConvertLatRepresentation, but a western direction letter flips the
        /// sign. For example "77:15:0w" gives 77000000 + 15000000/60 = 77250000 millionths, printed
        /// as "77.25" and returned as "-77.25". Empty input, "NA" or a parse failure returns an
        /// empty string.
        /// </summary>
        private string ConvertLongitudeRepresentation(string strLongitudeRespresentation)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            // Runs before the try, so a null argument throws to the caller; the caller checks LON
            // for null first.
            strLongitudeRespresentation = strLongitudeRespresentation.ToLower().Trim();
            string strLongi = "";

            try
            {
                if (!string.IsNullOrEmpty(strLongitudeRespresentation) && strLongitudeRespresentation.ToUpper() != "NA")
                {
                    string[] arrString = strLongitudeRespresentation.Split(':');
                    int nSign = +1; // default + sign
                    decimal JustDegree = Convert.ToDecimal(arrString[0], CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    decimal ArcMinute = Convert.ToDecimal(arrString[1], CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    string Direction = String.Empty; // empty when no direction char is present
                    decimal ArcSecond = 0;

                    if (Regex.IsMatch(strLongitudeRespresentation, "^.*[n|s|w|e]"))
                    {
                        Direction = arrString[2].Substring(arrString[2].Length - 1); // Direction char (n/s/e/w)
                        ArcSecond = Convert.ToDecimal((arrString[2].Substring(0, arrString[2].Length - 1)), CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    }
                    else
                    {
                        ArcSecond = Convert.ToDecimal(arrString[2]);
                    }

                    if (JustDegree < 0)
                    {
                        nSign = -1; // negative longitude
                    }

                    // round to 6 decimal places
                    decimal dJDegInMill = Math.Abs((Math.Round(JustDegree * 1000000))); // take the modulus || Math.Abs || (Math.Round())
                    decimal dArcMinInMill = Math.Abs(Math.Round((ArcMinute * 1000000))); // take the modulus
                    decimal dArcSecInMill = Math.Abs(Math.Round((ArcSecond * 1000000))); // take the modulus

                    strLongi = Convert.ToString(((Math.Round((dJDegInMill + (dArcMinInMill / 60) + (dArcSecInMill / 3600)))) * nSign) / 1000000, CultureInfo.GetCultureInfo("en-US").NumberFormat);

                    // The input was lower-cased, so the "w" case is the one that matches; an "e",
                    // "n" or "s" suffix leaves the value positive unless the degrees were
                    // negative.
                    switch (Direction)
                    {
                        case "W":
                        case "w":
                            strLongi = "-" + strLongi;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, e.ToString());
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName + "." + (MethodBase.GetCurrentMethod()).Name);
            return strLongi;
        }
        /// <summary>
        /// Applies one contact-change notification in three passes, deletions, additions and
        /// modifications, then sends one UI_CONTACTS_DETAILS_MODIFIED event carrying a JSON string
        /// per pass, empty when that pass had nothing to report. It returns SUCCESS even when the
        /// catch logs a failure; an exception in one pass skips every later pass and the summary
        /// event.
        /// </summary>
        private int HandleContactModified(string strMsgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            string strJSONAddedContacts = "";
            string strJSONModifiedContacts = "";
            string strJSONDeletedContacts = "";
            string strName = string.Empty;
            try
            {
                CContactModified contactModified = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CContactModified>(strMsgBody);

                // One message object is shared by all three passes and only the additions pass
                // calls setDefault; in the other passes any field not assigned keeps the value
                // left by the previous member or pass.
                CDBContactMessage CONTACT_MSG = new CDBContactMessage();
                if (contactModified.tDispatcherBody.tDeletedContacts.MemberModified != null)
                {
                    // lstContactMessage collects the contacts deleted now;
                    // lstContactMessageActiveCall receives every deleted contact, whether or not
                    // it is in a call, and drives the toast message and the activity-log entries;
                    // memberListData holds just the URIs for the deleted-contacts JSON.
                    List<CDBContactMessage> lstContactMessage = new List<CDBContactMessage>();
                    List<CDBContactMessage> lstContactMessageActiveCall = new List<CDBContactMessage>();
                    List<CMember> memberListData = new List<CMember>();
                    for (int nOIdx = 0; nOIdx < contactModified.tDispatcherBody.tDeletedContacts.MemberModified.Length; nOIdx++)
                    {
                        // The stored name is fetched before anything is deleted, so the toast, the
                        // deleted event and the audit entry can show it.
                        CONTACT_MSG.m_strName = m_cEngineLayer.ModuleLoader.GetDBInterface().GetContactName(contactModified.tDispatcherBody.tDeletedContacts.MemberModified[nOIdx].MemberURI);
                        CONTACT_MSG.m_strMDN = contactModified.tDispatcherBody.tDeletedContacts.MemberModified[nOIdx].MemberURI;
                        CONTACT_MSG.m_strPresenceStatus = "OFFLINE";
                        CONTACT_MSG.m_nGPSStatus = (int)eLocationFixType.NO_GPS;
                        CONTACT_MSG.m_IsActivated = (int)eContactConstant.CONTACT_NOT_ACTIVE;
                        CONTACT_MSG.m_nDispatcherID = m_cEngineLayer.GetDispatcherID();
                        lstContactMessageActiveCall.Add(new CDBContactMessage() {m_strName = CONTACT_MSG.m_strName, m_strMDN = CONTACT_MSG.m_strMDN});
                        // A return of 0 defers the delete: MarkActiveCallToDelete records the MDN
                        // instead of removing it. Any other return value adds the contact to the
                        // list that is deleted right away.
                        int chkActiveCallCNTT = m_cEngineLayer.ModuleLoader.GetDBInterface().IsContactGroupInActiveCallList(CONTACT_MSG.m_strMDN);
                        if (chkActiveCallCNTT == 0)
                        {
                            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "Received Contact delete request. Contact is in Active call. So Mark Contact as delete and delete once active call disconnected. Contact MDN : "+CONTACT_MSG.m_strMDN );
                            m_cEngineLayer.ModuleLoader.GetDBInterface().MarkActiveCallToDelete(CONTACT_MSG.m_strMDN);
                        }
                        else
                        {
                            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "Received Contact delete request. Contact is not in Active call. So do contact operation. Contact MDN : " + CONTACT_MSG.m_strMDN);
                            lstContactMessage.Add(new CDBContactMessage(){ m_strName = CONTACT_MSG.m_strName, m_strMDN = CONTACT_MSG.m_strMDN, m_strPresenceStatus = CONTACT_MSG.m_strPresenceStatus, m_nGPSStatus = CONTACT_MSG.m_nGPSStatus, m_IsActivated = CONTACT_MSG.m_IsActivated, m_nDispatcherID = CONTACT_MSG.m_nDispatcherID});
                            memberListData.Add(new CMember(){ MemberURI = CONTACT_MSG.m_strMDN});
                        }
                    }
                    // Removal order: contact table, on-demand table, local groups (which also
                    // sends the local-group reset event), then the UI_CONTACT_IS_DELETED event.
                    // The first three helpers catch their own exceptions, so a failure in one does
                    // not stop the next.
                    if (lstContactMessage.Count > 0)
                    {
                        DeleteContactsFrmContactTbl(lstContactMessage);
                        DeleteContactsFrmOdlTbl(lstContactMessage);
                        DeleteContactsFrmLocalGrps(lstContactMessage);
                        PostToUIContactDeleted(lstContactMessage);
                        // The deleted-contacts JSON lists only contacts removed now; deferred ones
                        // appear only in the toast and the activity log.
                        strJSONDeletedContacts = m_tJSONSerializer.Serialize(memberListData);
                    }
                    // Runs for every deleted contact, deferred or not, so the toast and
                    // CONTACT_DELETED audit entries cover the whole deletion list.
                    if (lstContactMessageActiveCall.Count > 0)
                    {
                        PostToUItoShowTstMsg(lstContactMessageActiveCall);
                        InsertToActivityLogs(lstContactMessageActiveCall);
                    }
                }
                if (contactModified.tDispatcherBody.tAddedContacts.MemberModified != null)
                {
                    for (int nOIdx = 0; nOIdx < contactModified.tDispatcherBody.tAddedContacts.MemberModified.Length; nOIdx++)
                    {
                        // Added contacts start from defaults so nothing from the deletion pass or
                        // a previous addition, such as stored location fields, is carried into the
                        // database write.
                        CONTACT_MSG.setDefault();
                        CONTACT_MSG.m_strName = contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].MemberName;
                        CONTACT_MSG.m_strMDN = contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].MemberURI;
                        CONTACT_MSG.m_strPresenceStatus = contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].PresenceStatus;
                        CONTACT_MSG.memberCorp= (MemberCorp)Enum.Parse(typeof(MemberCorp), contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].MemberCorp);
                        CONTACT_MSG.clientType = (ClientType)Enum.Parse(typeof(ClientType), contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].ClientType);
                        CONTACT_MSG.m_nGPSStatus = (int)eLocationFixType.NO_GPS;
                        CONTACT_MSG.m_IsActivated = (int)eContactConstant.CONTACT_ACTIVE;
                        CONTACT_MSG.m_nDispatcherID = m_cEngineLayer.GetDispatcherID();
                        // The normalized number is written onto the decoded member so that the
                        // added-contacts JSON carries it; the database message keeps the raw URI.
                        contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].PhoneNumber = m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].MemberURI);
                        m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyContactInfoAtDB(ref CONTACT_MSG);
                        // Called for every added MDN, the same call HandleGroupModified makes for
                        // each added group ID.
                        m_cEngineLayer.ModuleLoader.GetDBInterface().UpdateContactGroupDeleteFlagToFalse(CONTACT_MSG.m_strMDN);
                        // The CONTACT_ADDED template is filled with the normalized number as the
                        // first argument and the name as the second.
                        strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CONTACT_ADDED].Message, m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(CONTACT_MSG.m_strMDN), CONTACT_MSG.m_strName);
                        m_cEngineLayer.SetAuditParameters(AuditCommands.CONTACT_ADDED, strName);

                        // As in the full contact list, a stored local timestamp returned by the
                        // database call causes a fresh LocationInfo to be built from the stored
                        // position.
                        if (string.IsNullOrEmpty(CONTACT_MSG._localTimeStamp) == false)
                        {
                            contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].LocationInfo = new CLocationInfo();
                            contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].LocationInfo.LAT = CONTACT_MSG.m_strLAT;
                            contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].LocationInfo.LON = CONTACT_MSG.m_strLONG;
                            contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].LocationInfo.TimeStamp = CONTACT_MSG._localTimeStamp;
                            contactModified.tDispatcherBody.tAddedContacts.MemberModified[nOIdx].LocationInfo.Type = CONTACT_MSG.m_nGPSStatus;
                        }
                    }
                    // Serialized after the loop, so the JSON includes the normalized PhoneNumber
                    // and any LocationInfo added above.
                    strJSONAddedContacts = m_tJSONSerializer.Serialize(contactModified.tDispatcherBody.tAddedContacts.MemberModified);
                }
                if (contactModified.tDispatcherBody.tModifiedContacts.MemberModified != null)
                {
                    List<CDBContactMessage> lstContactMsg = new List<CDBContactMessage>();
                    for (int nOIdx = 0; nOIdx < contactModified.tDispatcherBody.tModifiedContacts.MemberModified.Length; nOIdx++)
                    {
                        CONTACT_MSG.m_strName = contactModified.tDispatcherBody.tModifiedContacts.MemberModified[nOIdx].MemberName;
                        CONTACT_MSG.m_strMDN = contactModified.tDispatcherBody.tModifiedContacts.MemberModified[nOIdx].MemberURI;
                        CONTACT_MSG.m_strPresenceStatus = contactModified.tDispatcherBody.tModifiedContacts.MemberModified[nOIdx].PresenceStatus;
                        CONTACT_MSG.memberCorp = (MemberCorp)Enum.Parse(typeof(MemberCorp), contactModified.tDispatcherBody.tModifiedContacts.MemberModified[nOIdx].MemberCorp);
                        CONTACT_MSG.clientType= (ClientType)Enum.Parse(typeof(ClientType), contactModified.tDispatcherBody.tModifiedContacts.MemberModified[nOIdx].ClientType);
                        CONTACT_MSG.m_IsActivated = (int)eContactConstant.CONTACT_ACTIVE;
                        CONTACT_MSG.m_nDispatcherID = m_cEngineLayer.GetDispatcherID();
                        // The old name is read before UpdateContactInfoIntoDB, so the comparison
                        // and the audit use the stored name before it is overwritten.
                        string strOldName = m_cEngineLayer.ModuleLoader.GetDBInterface().GetContactName(CONTACT_MSG.m_strMDN);
                        // Identical names produce no audit entry; otherwise the
                        // CONTACT_LABEL_MODIFIED template receives the normalized number, the new
                        // name and the old name in that order.
                        if (strOldName != CONTACT_MSG.m_strName)
                        {
                            strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CONTACT_LABEL_MODIFIED].Message, m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(CONTACT_MSG.m_strMDN), CONTACT_MSG.m_strName, strOldName);
                            m_cEngineLayer.SetAuditParameters(AuditCommands.CONTACT_LABEL_MODIFIED, strName);
                        }
                        
                        m_cEngineLayer.ModuleLoader.GetDBInterface().UpdateContactInfoIntoDB(ref CONTACT_MSG);
                        lstContactMsg.Add(new CDBContactMessage(){m_strName = CONTACT_MSG.m_strName, m_strMDN = CONTACT_MSG.m_strMDN, m_strPresenceStatus = CONTACT_MSG.m_strPresenceStatus, m_nGPSStatus = CONTACT_MSG.m_nGPSStatus, m_IsActivated = CONTACT_MSG.m_IsActivated, m_nDispatcherID = CONTACT_MSG.m_nDispatcherID});
                    }
                    // The loop adds one entry per modified member, so this event goes out whenever
                    // the modified array is non-empty and no exception occurred.
                    if (lstContactMsg.Count > 0)
                    {
                        CUIEvent tUIEvent = new CUIEvent();
                        tUIEvent.m_nEvent = UINotificationEvent.UI_CONTACT_DETAILS_UPDATE_EVENT;
                        tUIEvent.m_strCode = "200";
                        tUIEvent.modifiedList = lstContactMsg;
                        m_cEngineLayer.SendUINotification(tUIEvent);
                    }
                    // Unlike the additions pass, PhoneNumber is not filled in on the modified
                    // members before they are serialized.
                    strJSONModifiedContacts = m_tJSONSerializer.Serialize(contactModified.tDispatcherBody.tModifiedContacts.MemberModified);
                }
                // Sent once per notification when no exception occurred, with empty strings for
                // passes whose arrays were null.
                CUIEvent tUIContactEvent = new CUIEvent();
                tUIContactEvent.m_nEvent = UINotificationEvent.UI_CONTACTS_DETAILS_MODIFIED;
                tUIContactEvent.m_strCode = "200";
                tUIContactEvent.m_strJSONAddedContacts = strJSONAddedContacts;
                tUIContactEvent.m_strJSONModifiedContacts = strJSONModifiedContacts;
                tUIContactEvent.m_strJSONDeletedContacts = strJSONDeletedContacts;
                m_cEngineLayer.SendUINotification(tUIContactEvent);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "CONTACT MODIFIED");
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "CONTACT MODIFICATION FAILED: " + e.Message);
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return (int)eCommonConstants.SUCCESS;
        }
        /// <summary>
        /// Writes one CONTACT_DELETED audit entry per contact, formatting the template with the
        /// normalized number and the name. An exception stops the loop and is logged; entries
        /// already written stay.
        /// </summary>
        private void InsertToActivityLogs(List<CDBContactMessage> lstContactMsg)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            try
            {
                foreach (CDBContactMessage cont_ms in lstContactMsg)
                {
                    string strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CONTACT_DELETED].Message, m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(cont_ms.m_strMDN), cont_ms.m_strName);
                    m_cEngineLayer.SetAuditParameters(AuditCommands.CONTACT_DELETED, strName);
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "Added Deleted Contact info to Activity logs. MDN :: " + cont_ms.m_strMDN);
                }
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
        }
       
        /// <summary>
        /// Deletes each MDN separately and logs success or failure per contact; a failure return
        /// does not stop the loop, but an exception ends it for the remaining contacts.
        /// </summary>
        private void DeleteContactsFrmContactTbl(List<CDBContactMessage> lstContactMsg)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            try
            {
                foreach (CDBContactMessage csvitm in lstContactMsg)
                {
                    if (m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteContact(csvitm.m_strMDN) == (int)eCommonConstants.SUCCESS)
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "CONTACT DELETED SUCCESSFULLY FROM CONTACT DATA TABLE. MDN :: " + csvitm.m_strMDN);
                    }
                    else
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "CONTACT DELETE FAILED FROM CONTACT DATA TABLE. MDN :: " + csvitm.m_strMDN);
                    }
                }
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
        }
        /// <summary>
        /// Passes the whole list to the on-demand store in a single call; this helper writes no
        /// enter or exit trace.
        /// </summary>
        private void DeleteContactsFrmOdlTbl(List<CDBContactMessage> lstContactMsg)
        {
            try
            {
                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteContactInfoFromOndemandDB(lstContactMsg);    
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, e.ToString());
            }
        }
        /// <summary>
        /// Removes each contact from the local groups, then sends UI_LOCAL_GRP_CONTACT_LIST_RESET
        /// once for the whole list; an exception during the removals skips that event.
        /// </summary>
        private void DeleteContactsFrmLocalGrps(List<CDBContactMessage> lstContactMsg)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            try
            {
                foreach (CDBContactMessage mdn in lstContactMsg)
                {
                    m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteLocalGroupMembers(mdn);
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "Contact Deleted from local group. Mdn :: " + mdn.m_strMDN);
                }
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.UI_LOCAL_GRP_CONTACT_LIST_RESET;
                tUIEvent.m_strCode = "200";
                m_cEngineLayer.SendUINotification(tUIEvent);
            }
            catch (System.Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
        }
        /// <summary>
        /// Joins names and MDNs with commas; only the name string has its trailing comma trimmed.
        /// For contacts A (111) and B (222), m_strContactName is "A,B" and m_strContactMDN is
        /// "111,222,". An empty list sends nothing.
        /// </summary>
        private void PostToUItoShowTstMsg(List<CDBContactMessage> lstContactMsg)
        {
            string strName = string.Empty;
            string strMDN = string.Empty;
            foreach (CDBContactMessage mdn in lstContactMsg)
            {
                strName += mdn.m_strName + ",";
                strMDN += mdn.m_strMDN + ",";
            }
            if (!string.IsNullOrEmpty(strName))
            {
                strName = strName.TrimEnd(new char[] { ',' });
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.UI_CONTACT_ACTIVE_CALL;
                tUIEvent.m_strContactName = strName;
                tUIEvent.m_strContactMDN = strMDN;
                m_cEngineLayer.SendUINotification(tUIEvent);
            }
        }
        /// <summary>
        /// Same joining as PostToUItoShowTstMsg, but neither string is trimmed, so for the same two
        /// contacts the event carries "A,B," and "111,222,". An empty list sends nothing.
        /// </summary>
        private void PostToUIContactDeleted(List<CDBContactMessage> lstContactMsg)
        {

            string strName = string.Empty;
            string strMDN = string.Empty;
            foreach (CDBContactMessage mdn in lstContactMsg)
            {
                strName += mdn.m_strName + ",";
                strMDN += mdn.m_strMDN + ",";
            }
            if (!string.IsNullOrEmpty(strName))
            {
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.UI_CONTACT_IS_DELETED;
                tUIEvent.m_strContactName = strName;
                tUIEvent.m_strContactMDN = strMDN;
                m_cEngineLayer.SendUINotification(tUIEvent);
            }
        }
        /// <summary>
        /// Applies a group-change notification in six sections: added groups, modified groups,
        /// deleted groups, member-count changes, group renames and per-group member changes, each
        /// run only when its array is non-null. Broadcast groups go to the broadcast store; other
        /// groups go through the group, member and map-color tables. A final
        /// UI_GROUPS_DETAILS_MODIFIED event carries added, modified and deleted JSON; the method
        /// returns SUCCESS even after the catch logs a failure that skipped the remaining sections.
        /// </summary>
        private int HandleGroupModified(string strMsgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "ENTER::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            string strJSONAddedGroupInfo = "";
            string strJSONModifiedGroupInfo="";
            string strJSONDeletedGroupInfo="";
            string strName = string.Empty;
            try
            {
                CGroupModified groupModified = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CGroupModified>(strMsgBody);

                // One message object is shared by the added, modified and deleted sections and is
                // never reset, so each section overwrites only the fields it sets.
                CDBGroupMessage CONTACT_GRP_MSG = new CDBGroupMessage();
                if (groupModified.getGroupModifiedBody.groupAdded.groupModified != null)
                {
                    // Created once before the loop, so the list grows with each non-broadcast
                    // added group.
                    List<MapColorSettings> mapColorSetting = new List<MapColorSettings>();
                    foreach (CGroupModifiedInfo cgmInfo in groupModified.getGroupModifiedBody.groupAdded.groupModified)
                    {
                        CONTACT_GRP_MSG.m_strGroupID = cgmInfo.GroupID;
                        CONTACT_GRP_MSG.m_strGroupName = cgmInfo.GroupName;
                        // Only an exact, case-sensitive "BROADCAST" routes the group to the
                        // broadcast store, where it is added, its delete flag is cleared and a
                        // BROADCAST_GRP_CREATE audit entry is written.
                        if (cgmInfo.GroupAttrType == "BROADCAST")
                        {
                            var broadcastObj = new BroadcastGroup{ GroupID = cgmInfo.GroupID, GroupName = cgmInfo.GroupName, IsDeleted = false,IsSelected=false, MemberCount = Convert.ToInt32(cgmInfo.MemberCount)};
                            m_cEngineLayer.ModuleLoader.GetDBInterface().AddBroadcastGroup(broadcastObj);
                            m_cEngineLayer.ModuleLoader.GetDBInterface().UpdateContactGroupDeleteFlagToFalse(cgmInfo.GroupID);
                            strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.BROADCAST_GRP_CREATE].Message, cgmInfo.GroupName);
                            m_cEngineLayer.SetAuditParameters(AuditCommands.BROADCAST_GRP_CREATE, strName);
                        }
                        else
                        {
                            // nRetCode from ModifyGroupInfoAtDB picks how members are written: 2
                            // sends each member through InsertGroupMemberInfoDB, any other value
                            // through ModifyGroupMemberInfo, and 3 also runs DeleteGroupMemberInfo
                            // after the loop.
                            int nRetCode = m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyGroupInfoAtDB(ref CONTACT_GRP_MSG);
                            m_cEngineLayer.ModuleLoader.GetDBInterface().UpdateContactGroupDeleteFlagToFalse(CONTACT_GRP_MSG.m_strGroupID);
                            // This dispatcher ID comes from the database interface rather than
                            // from m_cEngineLayer.GetDispatcherID, which the contact paths use,
                            // and is stored in the map-color entry as a string.
                            int dispatcherID=m_cEngineLayer.ModuleLoader.GetDBInterface().GetDispatcherID();
                            string dispId=Convert.ToString(dispatcherID);
                            mapColorSetting.Add(new MapColorSettings { DispatcherId = dispId, GroupId = CONTACT_GRP_MSG.m_strGroupID, GroupName = CONTACT_GRP_MSG.m_strGroupName, IsModified=false, Type=MapColorSettingType.MapColorSettingTypeGroup });
                            for (int nOIdx = 0; nOIdx < cgmInfo.groupMemberDetails.Length; nOIdx++)
                            {
                                CONTACT_GRP_MSG.m_strGroupMemberName = cgmInfo.groupMemberDetails[nOIdx].Name;
                                CONTACT_GRP_MSG.m_strGroupMemberURI = cgmInfo.groupMemberDetails[nOIdx].URI;
                                CONTACT_GRP_MSG.clientType= (ClientType)Enum.Parse(typeof(ClientType), cgmInfo.groupMemberDetails[nOIdx].ClientType);
                                CONTACT_GRP_MSG.memberCorp = (MemberCorp)Enum.Parse(typeof(MemberCorp), cgmInfo.groupMemberDetails[nOIdx].MemberCorp);
                                // The normalized number is written onto the decoded member so it
                                // appears in the added-groups JSON; the database message keeps the
                                // raw URI.
                                cgmInfo.groupMemberDetails[nOIdx].PhoneNumber = m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(cgmInfo.groupMemberDetails[nOIdx].URI);

                                if (nRetCode == 2)
                                {
                                    m_cEngineLayer.ModuleLoader.GetDBInterface().InsertGroupMemberInfoDB(ref CONTACT_GRP_MSG);
                                }
                                else
                                {
                                    m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyGroupMemberInfo(ref CONTACT_GRP_MSG);
                                }
                            }
                            if (nRetCode == 3)
                            {
                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteGroupMemberInfo(ref CONTACT_GRP_MSG);
                            }
                            // A PRIVATE_GRP_CREATE audit entry is written for every non-broadcast
                            // added group, whatever ModifyGroupInfoAtDB returned.
                            strName=String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.PRIVATE_GRP_CREATE].Message, CONTACT_GRP_MSG.m_strGroupName);
                            m_cEngineLayer.SetAuditParameters(AuditCommands.PRIVATE_GRP_CREATE, strName);

                            // The filter is applied only to the current group, after its members
                            // have been written.
                            CGroupModifiedInfo[] lstGrpMemDetails = groupModified.getGroupModifiedBody.groupAdded.groupModified;
                            cgmInfo.groupMemberDetails = cgmInfo.groupMemberDetails.Where(x => ((m_cEngineLayer.ModuleLoader.GetUnLocatableClients().Contains((ClientType)Enum.Parse(typeof(ClientType), x.ClientType.ToString())) == false) && (m_cEngineLayer.ModuleLoader.GetUnLocatableClients().Contains((ClientType)Enum.Parse(typeof(ClientType), x.ClientType.ToString())) == false)) && (((MemberCorp)Enum.Parse(typeof(MemberCorp), x.MemberCorp)) == MemberCorp.MEMBER_CORP_PUBLIC)).ToArray();
                            // lstGrpMemDetails is the whole added-groups array, not the current
                            // group, so each non-broadcast pass overwrites strJSONAddedGroupInfo
                            // with every added group as it stands; the string sent is the one from
                            // the last non-broadcast group, by which point each earlier
                            // non-broadcast group's members have been filtered.
                            strJSONAddedGroupInfo = m_tJSONSerializer.Serialize(lstGrpMemDetails);
                            // Because mapColorSetting was created before the loop, each call
                            // receives every non-broadcast group added so far in this
                            // notification, not only the current one.
                            m_cEngineLayer.ModuleLoader.GetDBInterface().InsertIntoMapColorSettings(mapColorSetting);
                        }
                    }
                }
                if (groupModified.getGroupModifiedBody.groupModified.groupModified != null)
                {
                    foreach (CGroupModifiedInfo cgmInfo in groupModified.getGroupModifiedBody.groupModified.groupModified)
                    {
                        if (cgmInfo.GroupAttrType == "BROADCAST")
                        {
                            var broadcastObj = new BroadcastGroup { GroupID = cgmInfo.GroupID, GroupName = cgmInfo.GroupName, MemberCount = Convert.ToInt32(cgmInfo.MemberCount) };
                            // The rename and its audit run only when GetBroadcastGroup returns
                            // a group for this ID.
                            if (m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroup(cgmInfo.GroupID) != null)
                            {
                                if (m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cgmInfo.GroupID) != cgmInfo.GroupName)
                                {
                                    // Template arguments are the new name then the stored name;
                                    // the stored name is read before RenameBroadcastGroup replaces
                                    // it, which is why the audit comes first.
                                    strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.BROADCAST_GRP_RENAME].Message, cgmInfo.GroupName, m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cgmInfo.GroupID));
                                    m_cEngineLayer.SetAuditParameters(AuditCommands.BROADCAST_GRP_RENAME, strName);
                                }
                                m_cEngineLayer.ModuleLoader.GetDBInterface().RenameBroadcastGroup(broadcastObj);
                            }
                        }
                        else if (m_cEngineLayer.ModuleLoader.GetDBInterface().IsGroupActive(cgmInfo.GroupID))
                       {
                            // Only groups that IsGroupActive reports are updated; an inactive or
                            // unknown non-broadcast group in the modified list is ignored without
                            // a log line.
                            CONTACT_GRP_MSG.m_strGroupID = cgmInfo.GroupID;
                            CONTACT_GRP_MSG.m_strGroupName = cgmInfo.GroupName;
                            // A null GroupType leaves m_strGroupType as the shared message already
                            // held it, which may be a value set for an earlier group in this
                            // notification.
                            if (cgmInfo.GroupType != null)
                            {
                                CONTACT_GRP_MSG.m_strGroupType = cgmInfo.GroupType;
                            }

                            // The group row and its map-color entry are renamed together so both
                            // carry the same name.
                            m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyGroupInfo(ref CONTACT_GRP_MSG);
                            m_cEngineLayer.ModuleLoader.GetDBInterface().UpdateMapColorGroupRename(CONTACT_GRP_MSG.m_strGroupID, CONTACT_GRP_MSG.m_strGroupName);
                            for (int nOIdx = 0; nOIdx < cgmInfo.groupMemberDetails.Length; nOIdx++)
                            {
                                CONTACT_GRP_MSG.m_strGroupMemberName = cgmInfo.groupMemberDetails[nOIdx].Name;
                                CONTACT_GRP_MSG.m_strGroupMemberURI = cgmInfo.groupMemberDetails[nOIdx].URI;
                                CONTACT_GRP_MSG.clientType= (ClientType)Enum.Parse(typeof(ClientType), cgmInfo.groupMemberDetails[nOIdx].ClientType);
                                CONTACT_GRP_MSG.memberCorp = (MemberCorp)Enum.Parse(typeof(MemberCorp), cgmInfo.groupMemberDetails[nOIdx].MemberCorp);
                                m_cEngineLayer.ModuleLoader.GetDBInterface().ModifyGroupMemberInfo(ref CONTACT_GRP_MSG);
                            }

                            // DeleteGroupMemberInfo returns the removed URIs, which are copied
                            // into deletedGroupMemberDetails so the modified-groups JSON lists
                            // them; a null result leaves that field as decoded.
                            ArrayList lstDeletedURI = m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteGroupMemberInfo(ref CONTACT_GRP_MSG);
                            if (lstDeletedURI != null)
                            {
                                cgmInfo.deletedGroupMemberDetails = (from string y in lstDeletedURI select y).ToArray();
                            }
                            // IsGroupMonitored returns a list position; only a value above zero
                            // triggers UI_MAP_GRP_EVENT_MODIFIED, which passes that position, the
                            // ID, the name and the type on to the UI.
                            int posInList= m_cEngineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(CONTACT_GRP_MSG.m_strGroupID);
                            if(posInList>0)
                            {
                            CUIEvent tUIEvent1 = new CUIEvent();
                            tUIEvent1.m_nEvent = UINotificationEvent.UI_MAP_GRP_EVENT_MODIFIED;
                            tUIEvent1.m_strCode = "200";
                            tUIEvent1.m_strGroupID = CONTACT_GRP_MSG.m_strGroupID;
                            tUIEvent1.m_strGroupName= CONTACT_GRP_MSG.m_strGroupName;
                            tUIEvent1.m_strGroupType = CONTACT_GRP_MSG.m_strGroupType;
                            tUIEvent1.m_nPositionIndex = posInList;
                            m_cEngineLayer.SendUINotification(tUIEvent1);
                            }
                            CGroupModifiedInfo[] lstGrpMemDetails = groupModified.getGroupModifiedBody.groupModified.groupModified;
                            cgmInfo.groupMemberDetails = cgmInfo.groupMemberDetails.Where(x => ((m_cEngineLayer.ModuleLoader.GetUnLocatableClients().Contains((ClientType)Enum.Parse(typeof(ClientType), x.ClientType.ToString()))==false)&&(m_cEngineLayer.ModuleLoader.GetUnLocatableClients().Contains((ClientType)Enum.Parse(typeof(ClientType), x.ClientType.ToString()))==false))&&(((MemberCorp)Enum.Parse(typeof(MemberCorp), x.MemberCorp)) == MemberCorp.MEMBER_CORP_PUBLIC)).ToArray();
                            // As in the added section, the whole modified-groups array is
                            // serialized on each pass through this branch, so the last active
                            // non-broadcast group determines the string that is sent.
                            strJSONModifiedGroupInfo = m_tJSONSerializer.Serialize(lstGrpMemDetails);
                        }
                    }
                }
                if (groupModified.getGroupModifiedBody.groupDeleted.groupModified != null)
                {
                    // grpId grows across the loop, so each DeleteMapColorSetting call receives
                    // every private group deleted so far in this notification.
                    List<string> grpId = new List<string>();
                    foreach (CGroupModifiedInfo cgmInfo in groupModified.getGroupModifiedBody.groupDeleted.groupModified)
                    {
                        // A non-empty broadcast name marks the ID as a broadcast group; otherwise
                        // the ID is treated as a private group and handled only when IsGroupActive
                        // is true.
                        string broadcastGroupName = m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cgmInfo.GroupID);
                        if (!string.IsNullOrEmpty(broadcastGroupName))
                        {
                            int chkActiveCallBroad = m_cEngineLayer.ModuleLoader.GetDBInterface().IsContactGroupInActiveCallList(cgmInfo.GroupID);
                            // A result of -1 means the group is not in the active-call list: the
                            // broadcast group is deleted now and UI_BROADCASTGROUP_IS_DELETED is
                            // sent. Any other value defers the delete through
                            // MarkActiveCallToDelete.
                            if (chkActiveCallBroad == -1)
                            {
                                var broadcastObj = new BroadcastGroup { GroupID = cgmInfo.GroupID };
                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteBroadcastGroup(broadcastObj);
                                CUIEvent tUIEvent2 = new CUIEvent();
                                tUIEvent2.m_nEvent = UINotificationEvent.UI_BROADCASTGROUP_IS_DELETED;
                                tUIEvent2.m_strGroupName = broadcastGroupName;
                                tUIEvent2.m_strGroupID = cgmInfo.GroupID;
                                m_cEngineLayer.SendUINotification(tUIEvent2);
                            }
                            else
                            {
                                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "Received Broadcast Group delete request. Broadcast Group Call is in Activa call list. So do delete oparation after call ended. Name : " + broadcastGroupName);
                                m_cEngineLayer.ModuleLoader.GetDBInterface().MarkActiveCallToDelete(cgmInfo.GroupID);
                            }
                            
                            // The audit entry and UI_BROADCAST_GRP_DELETE_ALERT are sent in both
                            // cases, whether the delete ran now or was deferred.
                            strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.BROADCAST_GRP_DELETE].Message, broadcastGroupName);
                            m_cEngineLayer.SetAuditParameters(AuditCommands.BROADCAST_GRP_DELETE, strName);
                            CUIEvent tUIEvent1 = new CUIEvent();
                            tUIEvent1.m_nEvent = UINotificationEvent.UI_BROADCAST_GRP_DELETE_ALERT;
                            tUIEvent1.m_strGroupName = broadcastGroupName;
                            tUIEvent1.m_strGroupID = cgmInfo.GroupID;
                            m_cEngineLayer.SendUINotification(tUIEvent1);
                            
                        }
                        else if (m_cEngineLayer.ModuleLoader.GetDBInterface().IsGroupActive(cgmInfo.GroupID))
                        {
                            CONTACT_GRP_MSG.m_strGroupID = cgmInfo.GroupID;
                            // The name is read from the database before DeleteGroupInfo runs, so
                            // the alerts and the audit entry can still show it.
                            CONTACT_GRP_MSG.m_strGroupName = m_cEngineLayer.ModuleLoader.GetDBInterface().GetGroupName(CONTACT_GRP_MSG.m_strGroupID);
                            int chkActiveCall = m_cEngineLayer.ModuleLoader.GetDBInterface().IsContactGroupInActiveCallList(cgmInfo.GroupID);
                            if (chkActiveCall == -1)
                            {
                                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "Received Group delete request. Group Call is Not in Activa call list. So doing delete oparation. Group Id : " + CONTACT_GRP_MSG.m_strGroupID);
                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteGroupInfo(cgmInfo.GroupID);
                                CUIEvent tUIEvent3 = new CUIEvent();
                                tUIEvent3.m_nEvent = UINotificationEvent.UI_GRP_IS_DELETED_ALERT;
                                tUIEvent3.m_strGroupName = CONTACT_GRP_MSG.m_strGroupName;
                                tUIEvent3.m_strGroupID = CONTACT_GRP_MSG.m_strGroupID;
                                grpId.Add(CONTACT_GRP_MSG.m_strGroupID);
                                int posInList = m_cEngineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(cgmInfo.GroupID);
                                // Code "200" and the position are set only for a monitored group;
                                // otherwise the deleted event goes out with m_strCode unset.
                                if(posInList>0)
                                {
                                    tUIEvent3.m_strCode = "200";
                                    tUIEvent3.m_nPositionIndex = posInList;
                                }
                                m_cEngineLayer.SendUINotification(tUIEvent3);
                                m_cEngineLayer.ModuleLoader.GetDBInterface().DeleteMapColorSetting(grpId);
                                // Holds only the last group deleted in this section, serialized as
                                // a single object rather than an array.
                                strJSONDeletedGroupInfo = m_tJSONSerializer.Serialize(new CGroupModifiedInfo() {GroupID = CONTACT_GRP_MSG.m_strGroupID});
                            }
                            else
                            {
                                m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO_LOG_MESSAGE, "Received Group delete request. Group Call is in Activa call list. So do delete oparation after call ended. Name : " + CONTACT_GRP_MSG.m_strGroupName);
                                m_cEngineLayer.ModuleLoader.GetDBInterface().MarkActiveCallToDelete(CONTACT_GRP_MSG.m_strGroupID);
                            }

                            // The GRP_DELETE audit entry and UI_PRIVATE_GRP_DELETE_ALERT are sent
                            // whether the delete ran now or was deferred.
                            strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.GRP_DELETE].Message, CONTACT_GRP_MSG.m_strGroupName);
                            m_cEngineLayer.SetAuditParameters(AuditCommands.GRP_DELETE, strName);
                            CUIEvent tUIEvent = new CUIEvent();
                            tUIEvent.m_nEvent = UINotificationEvent.UI_PRIVATE_GRP_DELETE_ALERT;
                            tUIEvent.m_strGroupName = CONTACT_GRP_MSG.m_strGroupName;
                            tUIEvent.m_strGroupID = CONTACT_GRP_MSG.m_strGroupID;
                            m_cEngineLayer.SendUINotification(tUIEvent);
                            
                        }
                    }
                }
                if (groupModified.getGroupModifiedBody.groupMemberCountChangeInfo.groupModified != null)
                {
                    foreach (CGroupModifiedInfo cgmInfo in groupModified.getGroupModifiedBody.groupMemberCountChangeInfo.groupModified)
                    {
                        // Member-count changes apply only to IDs GetBroadcastGroup finds; other
                        // IDs are skipped silently.
                        BroadcastGroup previousBroadcastGroup = m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroup(cgmInfo.GroupID);
                        if (previousBroadcastGroup != null)
                        {
                            // The rename call is reused to store the new count, with the stored
                            // name kept; GrpMemberCount goes through Convert.ToInt32.
                            BroadcastGroup updatedBroadcatGroup = new BroadcastGroup{ GroupID = cgmInfo.GroupID, GroupName = previousBroadcastGroup.GroupName, MemberCount = Convert.ToInt32(cgmInfo.GrpMemberCount) };
                            // An audit entry is written only when the count actually changed, with
                            // the group name, the old count and the new count as template
                            // arguments.
                            if (previousBroadcastGroup.MemberCount != updatedBroadcatGroup.MemberCount)
                            {
                                strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.BROADCAST_GROUP_MEMBER_CHANGE].Message, m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cgmInfo.GroupID), previousBroadcastGroup.MemberCount, updatedBroadcatGroup.MemberCount);
                                m_cEngineLayer.SetAuditParameters(AuditCommands.BROADCAST_GROUP_MEMBER_CHANGE, strName);
                            }
                            m_cEngineLayer.ModuleLoader.GetDBInterface().RenameBroadcastGroup(updatedBroadcatGroup);
                        }
                    }
                }
                if (groupModified.getGroupModifiedBody.groupNameChangeInfo.GroupNameChange != null)
                {
                    ArrayList lstChngName = new ArrayList();
                    foreach (GroupsNameChange cgmInfo in groupModified.getGroupModifiedBody.groupNameChangeInfo.GroupNameChange)
                    {
                        // An empty broadcast name routes the rename to the private-group path. The
                        // audit is formatted first, so GetGroupName still returns the old name
                        // when GRP_RENAME receives the new name followed by the old one.
                        if (string.IsNullOrEmpty(m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cgmInfo.Uri)))
                        {
                            strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.GRP_RENAME].Message,cgmInfo.Name, m_cEngineLayer.ModuleLoader.GetDBInterface().GetGroupName(cgmInfo.Uri));
                            m_cEngineLayer.SetAuditParameters(AuditCommands.GRP_RENAME, strName);
                            // The group row is renamed through HandleGroupMemberRename and the
                            // map-color entry right after, keeping both names in step.
                            HandleGroupMemberRename(cgmInfo.Uri, cgmInfo.Name);
                            m_cEngineLayer.ModuleLoader.GetDBInterface().UpdateMapColorGroupRename(cgmInfo.Uri, cgmInfo.Name);
                            int positionInList = m_cEngineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(cgmInfo.Uri);
                            if (positionInList > 0)
                            {
                                CUIEvent tUIEvent1 = new CUIEvent();
                                tUIEvent1.m_nEvent = UINotificationEvent.UI_MAP_GRP_EVENT_RENAME;
                                tUIEvent1.m_strCode = "200";
                                tUIEvent1.m_nPositionIndex = positionInList;
                                tUIEvent1.m_strGroupID = cgmInfo.Uri;
                                tUIEvent1.m_strGroupName = cgmInfo.Name;
                                m_cEngineLayer.SendUINotification(tUIEvent1);
                            }
                            // Each renamed private group is collected so a single
                            // UI_LOCAL_GRP_LIST_RESET event lists them all after the loop.
                            JasonGroupMemDetails obj = new JasonGroupMemDetails();
                            obj.GroupID = cgmInfo.Uri;
                            obj.GroupName = cgmInfo.Name;
                            lstChngName.Add(obj);
                        }
                        else
                        {
                            // The broadcast entry is rebuilt with the new name and MemberCount -1;
                            // as above, the audit reads the stored name before
                            // RenameBroadcastGroup replaces it.
                            BroadcastGroup updatedBroadcatGroup = new BroadcastGroup{ GroupID = cgmInfo.Uri, GroupName = cgmInfo.Name, MemberCount = -1 };
                            if (m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cgmInfo.Uri) != cgmInfo.Name)
                            {
                                strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.BROADCAST_GRP_RENAME].Message, cgmInfo.Name, m_cEngineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cgmInfo.Uri));
                                m_cEngineLayer.SetAuditParameters(AuditCommands.BROADCAST_GRP_RENAME, strName);
                            }
                            m_cEngineLayer.ModuleLoader.GetDBInterface().RenameBroadcastGroup(updatedBroadcatGroup);
                        }
                    }
                    // The reset event is sent only when at least one private group was renamed.
                    if (lstChngName.Count > 0)
                    {
                        CUIEvent tUIEvent = new CUIEvent();
                        tUIEvent.m_nEvent = UINotificationEvent.UI_LOCAL_GRP_LIST_RESET;
                        tUIEvent.GroupMemberJason = m_tJSONSerializer.Serialize(lstChngName);
                        tUIEvent.m_strCode = "200";
                        m_cEngineLayer.SendUINotification(tUIEvent);
                    }
                }
                if (groupModified.getGroupModifiedBody.groupModifiedInfo.GroupMembers != null)
                {
                    ArrayList lstGroupMember = new ArrayList();
                    foreach (GroupMemberInfo cgmInfo in groupModified.getGroupModifiedBody.groupModifiedInfo.GroupMembers)
                    {
                        JasonGroupMemDetails jGrpMembObj = new JasonGroupMemDetails();
                        jGrpMembObj.GroupID = cgmInfo.GroupID;
                        // Member changes apply only to groups IsGroupActive reports; an inactive
                        // group contributes nothing to the database or the UI list.
                        if (m_cEngineLayer.ModuleLoader.GetDBInterface().IsGroupActive(cgmInfo.GroupID))
                        {
                            if (cgmInfo.groupMemberAdded.MemberAdded != null)
                            {
                                foreach (MemberAddedInfo cgmAddlInfo in cgmInfo.groupMemberAdded.MemberAdded)
                                {
                                    // Each added member becomes a GroupMemberMessage tagged
                                    // MEMBER_ADDED and carrying the full member record, including
                                    // the normalized phone number; an unknown ClientType or
                                    // MemberCorp name throws here.
                                    GroupMemberMessage CONTACT_GRP_MEM_MSG = new GroupMemberMessage();
                                    CONTACT_GRP_MEM_MSG.URI = cgmAddlInfo.Uri;
                                    CONTACT_GRP_MEM_MSG.Name = cgmAddlInfo.Name;
                                    CONTACT_GRP_MEM_MSG.PhoneNumber = m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(cgmAddlInfo.Uri);
                                    CONTACT_GRP_MEM_MSG.Presence = cgmAddlInfo.Presence;
                                    CONTACT_GRP_MEM_MSG.MemPrivilage = cgmAddlInfo.MemberPrivilege;
                                    CONTACT_GRP_MEM_MSG.MemType = cgmAddlInfo.Memtype;
                                    CONTACT_GRP_MEM_MSG.MemberState = GroupMemberState.MEMBER_ADDED;
                                    CONTACT_GRP_MEM_MSG.ClientType = (ClientType)Enum.Parse(typeof(ClientType), cgmAddlInfo.ClientType);
                                    CONTACT_GRP_MEM_MSG.MemberCorp = (MemberCorp)Enum.Parse(typeof(MemberCorp), cgmAddlInfo.MemberCorp);

                                    // For additions the database write comes before the audit,
                                    // which takes the member name from the message itself.
                                    m_cEngineLayer.ModuleLoader.GetDBInterface().GroupMemberModified(cgmInfo.GroupID, CONTACT_GRP_MEM_MSG);

                                    strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.GRP_ADD_MEMBERS].Message, m_cEngineLayer.ModuleLoader.GetDBInterface().GetGroupName(jGrpMembObj.GroupID), m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(CONTACT_GRP_MEM_MSG.URI), CONTACT_GRP_MEM_MSG.Name);
                                    m_cEngineLayer.SetAuditParameters(AuditCommands.GRP_ADD_MEMBERS, strName);

                                    jGrpMembObj.groupMemberDetails.Add(CONTACT_GRP_MEM_MSG);
                                }
                            }
                            if (cgmInfo.groupMemberDeleted.MemberDeleted != null)
                            {
                                foreach (MemberDeletedInfo cgmDelInfo in cgmInfo.groupMemberDeleted.MemberDeleted)
                                {
                                    GroupMemberMessage CONTACT_GRP_MEM_MSG = new GroupMemberMessage();
                                    CONTACT_GRP_MEM_MSG.URI = cgmDelInfo.Uri;
                                    CONTACT_GRP_MEM_MSG.MemberState = GroupMemberState.MEMBER_DELETED;

                                    // The audit is formatted before GroupMemberModified writes the
                                    // deletion, so GetGroupMemberName can still return the
                                    // member's stored name.
                                    strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.GROUP_MEMBER_DELETED].Message, m_cEngineLayer.ModuleLoader.GetDBInterface().GetGroupName(jGrpMembObj.GroupID), m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(CONTACT_GRP_MEM_MSG.URI), m_cEngineLayer.ModuleLoader.GetDBInterface().GetGroupMemberName(CONTACT_GRP_MEM_MSG.URI));
                                    m_cEngineLayer.SetAuditParameters(AuditCommands.GROUP_MEMBER_DELETED, strName);

                                    m_cEngineLayer.ModuleLoader.GetDBInterface().GroupMemberModified(cgmInfo.GroupID, CONTACT_GRP_MEM_MSG);
                                    jGrpMembObj.groupMemberDetails.Add(CONTACT_GRP_MEM_MSG);
                                }
                            }
                            if (cgmInfo.groupMemberNameChange.MemberNameChange != null)
                            {
                                foreach (MemberNameChangeInfo cgmNameChgInfo in cgmInfo.groupMemberNameChange.MemberNameChange)
                                {
                                    GroupMemberMessage CONTACT_GRP_MEM_MSG = new GroupMemberMessage();
                                    CONTACT_GRP_MEM_MSG.URI = cgmNameChgInfo.Uri;
                                    CONTACT_GRP_MEM_MSG.Name = cgmNameChgInfo.Name;
                                    CONTACT_GRP_MEM_MSG.MemberState = GroupMemberState.MEMBER_NAME_CHANGED;

                                    // Template arguments: group name, normalized number, new name,
                                    // then the stored name, read before the change is written
                                    // below.
                                    strName = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.GRP_MEMBER_NAME_CHANGED].Message, 
                                                                                                             new Object[] {m_cEngineLayer.ModuleLoader.GetDBInterface().GetGroupName(jGrpMembObj.GroupID),
                                                                                                             m_cEngineLayer.ModuleLoader.DisplayPhoneNumberNormalization(CONTACT_GRP_MEM_MSG.URI), 
                                                                                                             CONTACT_GRP_MEM_MSG.Name, 
                                                                                                             m_cEngineLayer.ModuleLoader.GetDBInterface().GetGroupMemberName(CONTACT_GRP_MEM_MSG.URI)});
                                    m_cEngineLayer.SetAuditParameters(AuditCommands.GRP_MEMBER_NAME_CHANGED, strName);

                                    m_cEngineLayer.ModuleLoader.GetDBInterface().GroupMemberModified(cgmInfo.GroupID, CONTACT_GRP_MEM_MSG);
                                    jGrpMembObj.groupMemberDetails.Add(CONTACT_GRP_MEM_MSG);
                                }
                            }

                            // Privilege changes are written to the database and included in the UI
                            // list but produce no audit entry.
                            if (cgmInfo.groupMemberPrivilageChange.MemberPrevilageChange != null)
                            {
                                foreach (MemberPrevilageChangeInfo cgmPrevlgChgInfo in cgmInfo.groupMemberPrivilageChange.MemberPrevilageChange)
                                {
                                    GroupMemberMessage CONTACT_GRP_MEM_MSG = new GroupMemberMessage();
                                    CONTACT_GRP_MEM_MSG.URI = cgmPrevlgChgInfo.Uri;
                                    CONTACT_GRP_MEM_MSG.MemPrivilage = cgmPrevlgChgInfo.MemberPrivilege;
                                    CONTACT_GRP_MEM_MSG.MemberState = GroupMemberState.MEMBER_PRIVILAGE_CHANGED;

                                    m_cEngineLayer.ModuleLoader.GetDBInterface().GroupMemberModified(cgmInfo.GroupID, CONTACT_GRP_MEM_MSG);
                                    jGrpMembObj.groupMemberDetails.Add(CONTACT_GRP_MEM_MSG);
                                }
                            }
                            // Every active group in the list is added, even when none of its four
                            // change arrays had entries.
                            lstGroupMember.Add(jGrpMembObj);
                        }
                    }
                    // A single UI_LOCAL_GRP_MEMBER_LIST_RESET event carries the member changes for
                    // every active group in this notification.
                    if (lstGroupMember.Count > 0)
                    {
                        CUIEvent tUIEvent = new CUIEvent();
                        tUIEvent.m_nEvent = UINotificationEvent.UI_LOCAL_GRP_MEMBER_LIST_RESET;
                        tUIEvent.GroupMemberJason = m_tJSONSerializer.Serialize(lstGroupMember);
                        tUIEvent.m_strCode = "200";
                        m_cEngineLayer.SendUINotification(tUIEvent);
                    }
                }
                // Sent once per notification when no exception occurred; each JSON field stays
                // empty when its section produced nothing.
                CUIEvent tUIGRPEvent = new CUIEvent();
                tUIGRPEvent.m_nEvent = UINotificationEvent.UI_GROUPS_DETAILS_MODIFIED;
                tUIGRPEvent.m_strCode = "200";
                tUIGRPEvent.m_strJSONAddedGroupInfo = strJSONAddedGroupInfo;
                tUIGRPEvent.m_strJSONModifiedGroupInfo = strJSONModifiedGroupInfo;
                tUIGRPEvent.m_strJSONDeletedGroupInfo = strJSONDeletedGroupInfo;
                m_cEngineLayer.SendUINotification(tUIGRPEvent);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "GROUP MODIFIED");
            }
            catch (System.Exception e)
            {
                // The failure goes to the console as well as to the error log; the sections after
                // the failing one are skipped, but SUCCESS is still returned.
                Console.WriteLine(e.ToString());
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR_LOG_MESSAGE, "", "GROUP MODIFICATION FAILED : " + e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG_LOG_MESSAGE, "", "EXIT::" + this.GetType().FullName +"."+ (MethodBase.GetCurrentMethod()).Name);
            return (int)eCommonConstants.SUCCESS;
        }
        /// <summary>
        /// Wraps a group rename in a CDBGroupMessage with only the ID and new name set and passes
        /// it to RenmaeGroup; HandleGroupModified calls it after the GRP_RENAME audit text has been
        /// built from the old name.
        /// </summary>
        private void HandleGroupMemberRename(string groupID, string name)
        {
            CDBGroupMessage CONTACT_GRP_MSG = new CDBGroupMessage();
            CONTACT_GRP_MSG.m_strGroupID = groupID;
            CONTACT_GRP_MSG.m_strGroupName = name;
            m_cEngineLayer.ModuleLoader.GetDBInterface().RenmaeGroup(CONTACT_GRP_MSG);
        }
    }
}
