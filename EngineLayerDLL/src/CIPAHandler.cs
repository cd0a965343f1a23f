/*
 * Routes IPA commands from the engine layer: outgoing requests from the UI, the transport's
 * responses and notifications for them, incoming IPA messages, and the IPA-expiry and
 * alert-reminder timers. An outgoing IPA moves through two maps in a fixed order. HandleIPARequest
 * files a task under a newly generated transaction id and posts the serialized request to
 * transport. HandleIPAResponse finds that task by the response's transaction id and, on code
 * "202", files it again under the IPA ID. HandleIPANotify then finds it by IPA ID to record the
 * result and notify the UI. Every command is dispatched only after PreConditionCheck confirms
 * registration succeeded.
 */
using System;
using System.Collections.Generic;
using XMLParser;
using Dispatcher.Exception;
using System.Reflection;
using ModuleLoader;

namespace EngineLayerDLL
{
    public class CIPAHandler : CHandler
    {
        private CEngineLayer m_tEngineLayer;
        /// <summary>
        /// One request-parameter object is shared by every outgoing request. HandleIPARequest
        /// overwrites its event, transaction id and MDN each time before serializing, so it only
        /// ever holds the most recent request.
        /// </summary>
        private CIPAReqParams m_tIPAReqParams;
        public ProcessState CurrentState
        {
            get;
            private set;
        }

        /// <summary>
        /// Maps transaction id to task. An entry is added when the UI asks to send an IPA. It is
        /// removed when a transport response carrying that transaction id is handled, whatever the
        /// response code.
        /// </summary>
        Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
        /// <summary>
        /// Maps IPA ID to task. An entry is added only when a response has code "202". It is
        /// removed when a notify for that ID is handled, with either a success or a failure code.
        /// </summary>
        Dictionary<string, CTransactionTask> m_mapOfIPAIDToTask = new Dictionary<string, CTransactionTask>();

        /// <summary>
        /// Any exception while storing the engine layer or building the request parameters is shown
        /// through ExceptionManager and not rethrown, so the constructor itself does not fail.
        /// </summary>
        public CIPAHandler(CEngineLayer tEngineLayer)
        {

            try
            {
                m_tEngineLayer = tEngineLayer;
                m_tIPAReqParams = new CIPAReqParams();
            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.CONFIRMATION);
            }
        }



        public int InitializeIPAHandler()
        {
            int nStatus = 0;
            return nStatus;
        }

        /// <summary>
        /// Returns 0 when the precondition passes and dispatch finishes without an exception
        /// reaching this method. Returns -1 when the precondition fails or an exception is caught
        /// here. The Command values returned by the private handlers are discarded.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "ENTER::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            try
            {
                if (PreConditionCheck() == 0)
                {
                    // The message must be a CEngineLayerMessage. Any other type throws
                    // InvalidCastException, which the catch below turns into -1.
                    CEngineLayerMessage tMessageObj = (CEngineLayerMessage)tMessage;

                    switch (nCommand)
                    {

                        case Command.E_HANDLE_INCOMING_IPA:
                            HandleIncomingIPA(tMessageObj.m_strMessage);
                            break;
                        case Command.E_HANDLE_IPA_REQUEST_FROM_UI:
                            HandleIPARequest(tMessageObj.m_strMessage);
                            break;
                        case Command.E_HANDLE_IPA_RESPONSE_FROM_TRANSPORT:
                            HandleIPAResponse(tMessageObj.m_strMessage);
                            break;
                        case Command.E_HANDLE_IPA_NOTIFY_FROM_TRANSPORT:
                            HandleIPANotify(tMessageObj.m_strMessage);
                            break;
                        case Command.E_HANDLE_IPA_EXPIRY_TIMEOUT:
                            // HandleIPAExpiry has no try block of its own, so a database failure
                            // in it lands in the catch of this method.
                            HandleIPAExpiry();
                            break;
                        case Command.E_HANDLE_ALERT_REMINDER_EXPIRY:
                            HandleAlertReminderExpiry();
                            break;
                        // Unknown commands do nothing but still reach the return of 0 below.
                        default:
                            break;
                    }
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "EXIT::" + GetType().FullName + "." +
                        MethodBase.GetCurrentMethod().Name);
                    // This return sits inside the precondition branch. A failed check falls
                    // through to the exit log and -1.
                    return 0;
                }
            }
            catch (Exception e)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.CONFIRMATION);
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "EXIT::" + GetType().FullName +
                "." + MethodBase.GetCurrentMethod().Name);
            return -1;
        }


        // Handle IPA alert Reminder events
        private Command HandleAlertReminderExpiry()
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "Reminder: ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.E_INVALID_COMMAND;
            try
            {
                // UpdateExpiredAlert returns a count, and only a positive count reaches the UI.
                // For example, 3 sends ALERT_REMINDER_COUNT_NOTIFY with AlertsReminderCount 3,
                // while 0 is only logged. Exceptions are logged here and not rethrown.
                int count = m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateExpiredAlert();
                if (count > 0)
                {
                    // Notify UI for display message
                    CUIEvent tUIEvent = new CUIEvent();
                    tUIEvent.m_nEvent = UINotificationEvent.ALERT_REMINDER_COUNT_NOTIFY;
                    tUIEvent.AlertsReminderCount = count;
                    m_tEngineLayer.SendUINotification(tUIEvent);

                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "", "Reminder: Showing Alerts Reminder Count:" + count.ToString());

                }
                else
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "", "Reminder: Number of Alerts Reminder Count is 0");
                }
            }
            catch (Exception e)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, e.Message);
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "Reminder: EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // nCommand is never reassigned, so this handler always returns E_INVALID_COMMAND.
            return nCommand;
        }
        // Handle IPA expiry events
        private Command HandleIPAExpiry()
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "ENTER::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.E_INVALID_COMMAND;
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                "EXPIRY IPA.");
            m_tEngineLayer.postAuditMessage("ALERTEXPIRY", "ALERT EXPIRY.",
                0, "");
            // The expiry is audited before the database update. The UI is asked to refresh IPA
            // messages only when the update reports at least one changed row.
            int count = m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateIPAExpiry();
            if (count > 0)
            {
                // Notify UI for display message
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.IPA_MESSAGE_UPDATE_NOTIFY;
                tUIEvent.m_strCode = "200"; // 200 success
                m_tEngineLayer.SendUINotification(tUIEvent);
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "EXIT::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        /// <summary>
        /// Returns 0 only when the generic handler reports that every registration succeeded. A
        /// false flag returns -1. An exception while reading the flag is logged, displayed and also
        /// gives -1.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                if (m_tEngineLayer.m_tGenericHandler.IsRegAllSuccess)
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.CONFIRMATION);
            }
            return -1;
        }

        private Command HandleIPARequest(string msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "ENTER::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.E_INVALID_COMMAND;
            try
            {

                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL0, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                    " REQUEST TO SEND IPA.");

                // The UI message is "<name>|IPA DETAILS<MDN>". For example, "Unit7|IPA
                // DETAILS5550100" splits into ["Unit7", "5550100"]. Text after a second separator
                // is ignored. Without the separator, index 1 throws, and the catch returns
                // E_IPA_FAIL.
                string[] msgBodyArray = msgBody.Split(new string[] { "|IPA DETAILS" }, StringSplitOptions.None);

                m_tIPAReqParams.m_strEvent = "ipa_req";

                // The same generated id serves as the string map key, the request's transaction id
                // and the long passed to audit and transport. That is what lets the response be
                // matched back to this task.
                long nTransactionId = m_tEngineLayer.GenerateId();
                m_tIPAReqParams.m_strTxnId = Convert.ToString(nTransactionId);
                m_tIPAReqParams.m_strMDN = msgBodyArray[1];
                m_tEngineLayer.postAuditMessage("IPA", "REQUEST TO SEND IPA.",
                    nTransactionId, "");

                CTransactionTask tTask = new CTransactionTask();
                tTask.m_nTransactionTask = Command.E_HANDLE_IPA_REQUEST_FROM_UI;
                tTask.m_strMDN = m_tIPAReqParams.m_strMDN;
                // The contact name from the database is preferred. The text before the separator
                // is used only when the database name is null or empty and that text is not empty.
                tTask.m_strName = m_tEngineLayer.ModuleLoader.GetDBInterface().GetContactName(tTask.m_strMDN);
                if (string.IsNullOrEmpty(tTask.m_strName) && !string.IsNullOrEmpty(msgBodyArray[0]))
                {
                    tTask.m_strName = msgBodyArray[0];
                }

                // The task is stored before serializing and posting, so HandleIPAResponse can find
                // it by the transaction id in the response header.
                m_mapOfTransactionIDtoTask[m_tIPAReqParams.m_strTxnId] = tTask;

                byte[] outmsgBody = m_tEngineLayer.m_DispatchXMLEncoderSerializer.SerializeIPARequest(m_tIPAReqParams);

                m_tEngineLayer.postTransportNotification(Command.E_HANDLE_IPA_REQUEST_FROM_UI, outmsgBody, nTransactionId);
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL0, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "REQUEST TO IPA:    POSTED EVENT TO TRANSPORT LAYER.");
                // This result only means the request was handed to the transport layer, not that
                // the IPA was delivered. Delivery is reported later through the response and the
                // notify.
                nCommand = Command.E_IPA_REQ_HTTP_POST_EVT_SUCCESS;
            }
            catch (Exception e)
            {
                nCommand = Command.E_IPA_FAIL;
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL0, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REQUEST TO SEND IPA FAILED: " + e.ToString());
                m_tEngineLayer.postAuditMessage("LOGIN", "REQUEST TO SEND IPA FAILED.",
                    0, "");
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "EXIT::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        private Command HandleIPAResponse(string msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "ENTER::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.E_INVALID_COMMAND;
            try
            {

                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                    "RECEIVED IPA RESPONSE.");

                // The response header's transaction id is the key that was stored when the request
                // was sent.
                CIPARequestResponse msgDecodedData = m_tEngineLayer.m_DispatchXMLDecoder.
                    Deserialize<CIPARequestResponse>(msgBody);
                string TransactionId = (msgDecodedData).tHeader.TransactionID;

                CTransactionTask tTask;
                // TryGetValue leaves tTask null when the id is unknown, for example when the
                // response is a duplicate whose entry was already removed. A null transaction id
                // makes TryGetValue throw, and the catch below logs the failure.
                m_mapOfTransactionIDtoTask.TryGetValue(TransactionId, out tTask);
                if (tTask == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, "TransactionID:" + TransactionId.ToString() +
                        " TRANSACTION DOES NOT EXIST.");
                    nCommand = Command.E_IPA_FAIL;
                }
                else
                {
                    string respCode = ((msgDecodedData).tIPARequestResponseBody.tIPARequestResponseStatus.Code);
                    CUIEvent tEventData;
                    switch (respCode)
                    {
                        // Code "202" means the request was accepted and the final result will
                        // arrive as a notify. The task is therefore re-filed under the returned
                        // IPA ID. The UI gets an "in progress" event without contact details.
                        case "202":
                            m_tEngineLayer.postAuditMessage("IPA", "IPA RESPONSE SENDING IN PROGRESS. IPA ID:" + msgDecodedData.tIPARequestResponseBody.tIPARequestResponseDetails.ID,
                                Convert.ToInt64(TransactionId), "");
                            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL0, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                                "RECEIVED IPA RESPONSE: IPA IN PROGRESS.");
                            m_tEngineLayer.SendUINotification(UINotificationEvent.IPA_HTTP_RESP_NOTIFY,"202","IPA IN PROGRESS.");
                            m_mapOfIPAIDToTask[msgDecodedData.tIPARequestResponseBody.tIPARequestResponseDetails.ID] = tTask;
                            nCommand = Command.E_IPA_RSP_SUCCESS_WAITING_FOR_NOTIFY;
                            break;
                        // Any code other than "202" ends the transaction. The UI gets "400", or
                        // "412" when the status description exactly matches the member-offline
                        // text, case included. Nothing is filed under an IPA ID, so no notify will
                        // be matched for it.
                        default:
                            m_tEngineLayer.postAuditMessage("IPA", "IPA RESPONSE SENDING FAILED.",
                                Convert.ToInt64(TransactionId), "");
                            tEventData = new CUIEvent();
                            tEventData.m_nEvent = UINotificationEvent.IPA_HTTP_RESP_NOTIFY;
                            tEventData.m_strCode = "400";
                            tEventData.m_strContactMDN = tTask.m_strMDN;
                            tEventData.m_strContactName = tTask.m_strName;
                            if (msgDecodedData.tIPARequestResponseBody.tIPARequestResponseStatus.Description == "precondition failed (member offline)")
                            {
                                tEventData.m_strCode = "412";
                            }
                            m_tEngineLayer.SendUINotification(tEventData);
                            break;
                    }
                    // The transaction entry is removed after both branches, so a repeated response
                    // with the same transaction id takes the "does not exist" path.
                    m_mapOfTransactionIDtoTask.Remove(TransactionId);
                }
            }
            catch (Exception e)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, "IPA RESPONSE FAILED", e.Message);
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "EXIT::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        private Command HandleIPANotify(string msgBody)
        {

            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "ENTER::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.E_INVALID_COMMAND;
            try
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                    "RECEIVED IPA NOTIFY.");

                CIPARequestNotify msgDecodedData = m_tEngineLayer.m_DispatchXMLDecoder.
                    Deserialize<CIPARequestNotify>(msgBody);

                // The indexer throws KeyNotFoundException when no "202" response filed this IPA
                // ID, or when its notify was already handled. The catch below then logs the
                // failure, sends no UI event and returns E_INVALID_COMMAND.
                CTransactionTask tTask = m_mapOfIPAIDToTask[(msgDecodedData).tIPARequestNotifyBody.tIPARequestNotifyDetails.ID];

                string respCode = ((msgDecodedData).tIPARequestNotifyBody.tIPARequestNotifyStatus.Code);
                switch (respCode)
                {
                    case "200":
                        m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                            "IPA SUCCESSFULL.");

                        // The IPA ID must parse as a 64-bit integer. Otherwise the exception skips
                        // the history record, the UI event and the map removal below.
                        m_tEngineLayer.postAuditMessage("IPA", "IPA NOTIFY SENT SUCCESSFULLY.", Convert.ToInt64(msgDecodedData.tIPARequestNotifyBody.tIPARequestNotifyDetails.ID), "");

                        // A success is stored as an outgoing history record, stamped with the
                        // current UTC time, with the peer MDN and name taken from the task created
                        // at request time.
                        CIPADBMessage tIPADBMessage = new CIPADBMessage();

                        tIPADBMessage.m_bIsHistory = true;
                        tIPADBMessage.m_bIsIncoming = false;
                        tIPADBMessage.m_dtAlertTimeStamp = System.DateTime.Now.ToUniversalTime();
                        tIPADBMessage.m_nActionStatus = ActionTypes.ACTION_SUCCESS;
                        tIPADBMessage.m_nAlertType = DBMessageTypes.IPAMESSAGE;
                        tIPADBMessage.m_nDispatcherID = m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID;
                        tIPADBMessage.m_strPeerMDN = tTask.m_strMDN;
                        tIPADBMessage.m_strPeerName = tTask.m_strName;
                        m_tEngineLayer.ModuleLoader.GetDBInterface().ExecuteIPAMessage(tIPADBMessage);

                        CUIEvent tEventData = new CUIEvent();
                        tEventData.m_nEvent = UINotificationEvent.IPA_HTTP_RESP_NOTIFY;
                        tEventData.m_strCode = "200";
                        tEventData.m_strContactMDN = tTask.m_strMDN;
                        tEventData.m_strContactName = tTask.m_strName;
                        m_tEngineLayer.SendUINotification(tEventData);
                        m_mapOfIPAIDToTask.Remove(msgDecodedData.tIPARequestNotifyBody.tIPARequestNotifyDetails.ID);
                        nCommand = Command.E_IPA_SUCCESS;
                        break;

                    // Any code other than "200" removes the task and reports "400" to the UI with
                    // the contact details. Nothing is written to the database for a failure.
                    default:
                        m_tEngineLayer.postAuditMessage("IPA", "IPA SENDING FAILED IPA ID:" + msgDecodedData.tIPARequestNotifyBody.tIPARequestNotifyDetails.ID,
                            0, "");
                        m_mapOfIPAIDToTask.Remove(msgDecodedData.tIPARequestNotifyBody.tIPARequestNotifyDetails.ID);
                        CUIEvent tEventData1 = new CUIEvent();
                        tEventData1.m_nEvent = UINotificationEvent.IPA_HTTP_RESP_NOTIFY;
                        tEventData1.m_strCode = "400";
                        tEventData1.m_strContactMDN = tTask.m_strMDN;
                        tEventData1.m_strContactName = tTask.m_strName;
                        m_tEngineLayer.SendUINotification(tEventData1);
                        nCommand = Command.E_IPA_FAIL;
                        break;
                }
            }
            catch (Exception e)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "IPA NOTIFICATION FAILED", e.Message);
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "EXIT::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        private Command HandleIncomingIPA(string msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "ENTER::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.E_INVALID_COMMAND;
            try
            {
                CIncomingIPA msgDecodedData = m_tEngineLayer.m_DispatchXMLDecoder.
                    Deserialize<CIncomingIPA>(msgBody);

                // Both Name and URI must be non-null to go on. Either one missing is logged as
                // improper data, and nothing is stored or shown.
                if ((msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.Name != null
                    && (msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.URI != null)
                {

                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                        " TXNID:INCOMING IPA RECEIVED.");
                    m_tEngineLayer.postAuditMessage("IPA", "INCOMING IPA RECEIVED FROM CDE",
                        0, "UNATTENDED");

                    CIPADBMessage tIPADBMessage = new CIPADBMessage();
                    tIPADBMessage.m_bIsHistory = false;
                    tIPADBMessage.m_bIsIncoming = true;
                    tIPADBMessage.m_dtAlertTimeStamp = System.DateTime.Now.ToUniversalTime();
                    // Incoming IPAs are stored as non-history and unattended, so they remain
                    // pending for the user. An outgoing success is stored as history with
                    // ACTION_SUCCESS instead.
                    tIPADBMessage.m_nActionStatus = ActionTypes.ACTION_UNATTENDED;
                    tIPADBMessage.m_nAlertType = DBMessageTypes.IPAMESSAGE;
                    tIPADBMessage.m_nDispatcherID = m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID;
                    // Under the outer check this test only rejects an empty URI. The URI becomes
                    // the peer MDN. It also serves as the peer name when Name is empty, so Name ""
                    // with URI "5550100" is stored with "5550100" as both values.
                    if ((msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.URI != null
                        && (msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.URI.CompareTo("") != 0)
                    {
                        tIPADBMessage.m_strPeerMDN = (msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.URI;
                        if ((msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.Name != null)
                        {
                            if ((msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.Name.CompareTo("") == 0)
                            {
                                tIPADBMessage.m_strPeerName = (msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.URI;
                            }
                            else
                                tIPADBMessage.m_strPeerName = (msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.Name;
                        }
                        else
                        {
                            tIPADBMessage.m_strPeerName = (msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.URI;
                        }
                        m_tEngineLayer.ModuleLoader.GetDBInterface().ExecuteIPAMessage(tIPADBMessage);
                        // The console line shows the UTC time followed directly by that moment's
                        // millisecond component, with no separator between them.
                        Console.WriteLine("Processed IPANotify: " + System.DateTime.Now.ToUniversalTime() +
                            System.DateTime.Now.ToUniversalTime().Millisecond);

                        CUIEvent cuiTemp = new CUIEvent();
                        cuiTemp.m_nEvent = UINotificationEvent.INCOMING_IPA_MESSAGE_NOTIFY;
                        // The UI event carries the raw Name, even when it is empty and the
                        // database record fell back to the URI.
                        cuiTemp.m_strContactName = (msgDecodedData).tIncomingIPABody.tDispatcherBody.tDispatcherContent.Name;
                        cuiTemp.m_nToneType = ToneType.INCOMING_CALL_TONE;
                        cuiTemp.m_strCode = "200";
                        m_tEngineLayer.SendUINotification(cuiTemp);
                    }
                    else
                    {
                        m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                        " TXNID:INCOMING IPA RECEIVED. NO PROPER DATA.");
                    }

                }
                else
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, "DispatcherID: " + m_tEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() +
                        " TXNID:INCOMING IPA RECEIVED. NO PROPER DATA.");
                }

            }
            catch (Exception e)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, "HANDLING INCOMING IPA FAILED.", e.Message);
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.LEVELSTART, "", "EXIT::" + GetType().FullName + "." +
                MethodBase.GetCurrentMethod().Name);
            // nCommand is never reassigned here, so every path returns E_INVALID_COMMAND.
            return nCommand;
        }

    }
}
