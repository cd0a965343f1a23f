/*
 * Routes engine-layer commands for log level, audio tones, partial service, MDN change, sync end
 * and register-all success. Outgoing requests become serialized bodies posted to transport, and
 * incoming XML becomes log, audit and UI notifications. HandleMessages picks the private handler
 * by command: the sync-end and register-all branches run only after PreConditionCheck confirms
 * login, and the partial-service request runs only once the initialization handler reports
 * initialized. Audio-tone requests store a CTransactionTask under the string form of their
 * generated transaction ID, and the set-audio-tones response handler looks it up and removes it.
 * InitializeGenericHandler must run before requests arrive, because it creates the parameter
 * objects that the request handlers reuse and overwrite.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Timers;
using ModuleLoader;
using Dispatcher.Exception;
using XMLParser;

namespace EngineLayerDLL
{
    public class CGenericHandler : CHandler
    {
        /// <summary>
        /// Set to IDLE by InitializeGenericHandler; nothing else in this class changes it.
        /// </summary>
        public ProcessState CurrentState { get; private set; }
        /// <summary>
        /// Starts false and is set true only when a sync notification reports ENDED; this class
        /// never sets it back to false.
        /// </summary>
        public bool IsSyncEnd { get; set; }
        private XMLParser.CTrackAppEventInitParams m_tTrackAppEventInitParams;
        private CSetPartialServiceParams m_tSetPartialService;
        public bool IsTrackAppEvent { get; set; }
        /// <summary>
        /// Set by the register-all success notification; DeviceHandler's PreConditionCheck reads it
        /// to allow device requests.
        /// </summary>
        public bool IsRegAllSuccess { get; set; }
        private CLogLevelChangeParams m_tLogLevelChangeParams;
        private CAudioTonesReqParams _audioTonesReqParams;

        private CEngineLayer _cEngineLayer;
        /// <summary>
        /// Pending requests keyed by transaction ID as a decimal string; the audio-tone request
        /// handlers add entries, and a matching set-audio-tones response removes them.
        /// </summary>
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();

        /// <summary>
        /// Only stores the engine layer and clears the two flags; the parameter objects stay null
        /// until InitializeGenericHandler runs, so a request handled earlier throws
        /// NullReferenceException inside its own try and is logged.
        /// </summary>
        public CGenericHandler(CEngineLayer tEngineLayer)
        {
            _cEngineLayer = tEngineLayer;
            IsRegAllSuccess = false;
            IsSyncEnd = false;
        }

        /// <summary>
        /// Creates the reusable parameter objects and sets the state to IDLE; it returns 0 even
        /// when construction fails, after showing the error through the exception manager.
        /// </summary>
        public int InitializeGenericHandler()
        {
            try
            {
                CurrentState = ProcessState.IDLE;
                m_tTrackAppEventInitParams = new XMLParser.CTrackAppEventInitParams();
                m_tSetPartialService = new CSetPartialServiceParams();
                m_tLogLevelChangeParams = new CLogLevelChangeParams();
                _audioTonesReqParams = new CAudioTonesReqParams();
            }
            catch (Exception genErr)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(genErr.Message, genErr, FormDisplayType.FastRefreshOnTouch);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 in every case; the value returned by the chosen handler is discarded.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                // A direct cast, so a message that is not a CEngineLayerMessage throws
                // InvalidCastException, which the catch below logs and displays.
                CEngineLayerMessage _engLayerMsg = (CEngineLayerMessage)tMessage;

                // The first group of commands is handled regardless of login state; a
                // partial-service request is dropped without any log until the initialization
                // handler reports initialized.
                if (nCommand == Command.ECMD_SET_PARTIAL_SERVICE_REQ)
                {
                    if (_cEngineLayer.m_tIntializationHandler.IsInitialized)
                    {
                        HandleSetPartialService(_engLayerMsg.m_strMessage);
                    }
                }

                else if (nCommand == Command.ECMD_SET_PARTIAL_SERVICE_NOTIFY)
                {
                    HandleSetPartialServiceNotify(_engLayerMsg.m_strMessage);
                }

                else if (nCommand == Command.ECMD_SET_LOG_LEVEL_REQ)
                {
                    HandleDynamicLogLevelChange(_engLayerMsg.m_strMessage);
                }
                else if (nCommand == Command.ECMD_SET_AUDIO_TONES_REQ)
                {
                    // The as cast yields null for any other message type, and the handler then
                    // throws on the null request when reading its tones, inside its own try block,
                    // which logs it.
                    SetAudioTonesEngineLayerRequest setAudioTonesREq = _engLayerMsg as SetAudioTonesEngineLayerRequest;
                    HandleSetAudioTonesRequest(setAudioTonesREq);
                }
                else if (nCommand == Command.ECMD_SET_AUDIO_TONES_RESP)
                {
                    HandleSetAudioTonesResponse(_engLayerMsg.m_strMessage);
                }

                else if (nCommand == Command.ECMD_PLAY_AUDIO_TONE_REQ)
                {
                    HandlePlayAudioToneRequest(_engLayerMsg.m_strMessage);
                }
                else if (nCommand == Command.ECMD_CHANGE_MDN_NOTIFY)
                {
                    HandleChangeMDNNotify(_engLayerMsg.m_strMessage);
                }

                else if (PreConditionCheck() == 0)
                {
                    if (nCommand == Command.ECMD_SYNCH_END)
                    {
                        HandleSyncEnd(_engLayerMsg.m_strMessage);
                    }
                    else if (nCommand == Command.ECMD_REG_ALL_USER_SUCCESS)
                    {
                        HandleRegAllSuccess(_engLayerMsg.m_strMessage);
                    }
                }
            }
            catch (Exception genErr)
            {
                // Errors are both logged and shown through the exception manager, and the method
                // still returns 0 afterwards.
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, genErr.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(genErr.Message, genErr, FormDisplayType.FastRefreshOnTouch);
            }

            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        #region change log level
        /// <summary>
        /// Fills the reused log-level params with a fresh transaction ID and the requested level,
        /// serializes them and posts them to transport. No pending task is stored, and the
        /// transport call is given 0 instead of the generated ID.
        /// </summary>
        private Command HandleDynamicLogLevelChange(string strData)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                m_tLogLevelChangeParams.m_strEvent = "log_level";
                long tTransactionID = _cEngineLayer.GenerateId();
                m_tLogLevelChangeParams.m_strTxnId = Convert.ToString(tTransactionID);
                m_tLogLevelChangeParams.m_strLogLevel = strData;

                _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "REQUEST TO DYNAMIC LOG LEVEL CHNAGE. New Log Level : " + strData);
                byte[] setLogLevel = _cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeLogLevelReqMessage(m_tLogLevelChangeParams);
                _cEngineLayer.postTransportNotification(Command.ECMD_SET_LOG_LEVEL_REQ, setLogLevel, 0);
                _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "REQUEST TO DYNAMIC LOG LEVEL CHNAGE. SENT TO TRANSPORT LAYER.New Log Level : " + strData);
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "REQUEST TO DYNAMIC LOG LEVEL CHNAGE. FAILED:" + genErr.ToString());
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return 0;
        }
        #endregion



        /// <summary>
        /// Builds the set-audio-tones request from the UI message and records the task under the
        /// transaction ID before the body goes to transport. Returns ECMD_INVALID whether or not
        /// the send succeeds.
        /// </summary>
        private Command HandleSetAudioTonesRequest(SetAudioTonesEngineLayerRequest toneList)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command cReturn = Command.ECMD_INVALID;
            try
            {
                // The event name and transaction ID are rewritten on the shared params object for
                // every request.
                _audioTonesReqParams.m_strEvent = "set_audio_tone_req";
                long tTransactionID = _cEngineLayer.GenerateId();
                _audioTonesReqParams.m_strTxnId = Convert.ToString(tTransactionID);
                // A new list replaces the previous one so tones from an earlier request do not
                // carry over; each tone's ID and play value are cast to int.
                _audioTonesReqParams.ToneList = new List<CAudioTonesDetails>();
                foreach (AudioToneDetails entry in toneList.Tones)
                {
                    _audioTonesReqParams.ToneList.Add(new CAudioTonesDetails()
                    {
                        ToneID = (int)entry.ToneID,
                        TonePath = entry.TonePath,                         
                        Play = (int)entry.Play
                    });
                }

                
                _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, tTransactionID.ToString(), "REQUEST TO SET AUDIO TO.");

                CTransactionTask tTransTask = new CTransactionTask();
                tTransTask.m_nTransactionTask = Command.ECMD_SET_AUDIO_TONES_REQ;
                // Stored before sending so that a response carrying this ID can find it. For
                // example, ID 4711 is stored under key "4711", and a response whose header
                // TransactionID is "4711" removes it. The indexer overwrites any entry with the
                // same key.
                m_mapOfTransactionIDtoTask[_audioTonesReqParams.m_strTxnId] = tTransTask;
                byte[] _setTonesReqBody = _cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeSetTonesReqMessage(_audioTonesReqParams);
                _cEngineLayer.postTransportNotification(Command.ECMD_SET_AUDIO_TONES_REQ, _setTonesReqBody, tTransactionID);
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "Set Audio Tones Handling Failed: " + genErr.ToString());
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return cReturn;

        }

        /// <summary>
        /// Decodes the XML response, logs and audits its status, then removes the pending task for
        /// the transaction ID in the header.
        /// </summary>
        private Command HandleSetAudioTonesResponse(string strData)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                SetAudioTonesResponse tRespData = _cEngineLayer.m_DispatchXMLDecoder.Deserialize<SetAudioTonesResponse>(strData);
                string tID = tRespData._header.TransactionID;
                _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, tID, "RECEIVED RESPONSE OF SET AUDIO TONES INFO WITH DESCRIPTION: " + tRespData._setAudioTonesRespBody._status.Description);
                // Convert.ToInt64 throws FormatException for a non-numeric ID, which skips the
                // lookup and ends in the catch.
                _cEngineLayer.postAuditMessage("AUDIODEVICEINFO", "SET AUDIO TONES RESPONSE Code:" + tRespData._setAudioTonesRespBody._status.Code, Convert.ToInt64(tID), "");
                // The indexer throws KeyNotFoundException for an ID that is not pending, so an
                // entry is removed only for IDs this handler issued; the catch logs the rest.
                CTransactionTask tTransTask = m_mapOfTransactionIDtoTask[tID];
                if (tTransTask != null)
                {
                    m_mapOfTransactionIDtoTask.Remove(tID);
                    // The entry is removed whatever the status code; only "200" has a case, and it
                    // takes no further action.
                    switch (tRespData._setAudioTonesRespBody._status.Code)
                    {
                        case "200":
                            break;
                    }
                }
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", genErr.ToString());
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Unlike the other request handlers, this one builds a fresh CParams each call instead of
        /// reusing a field, and passes the raw message text to the serializer alongside it. The
        /// task is recorded under the new ID before sending.
        /// </summary>
        private Command HandlePlayAudioToneRequest(string strData)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                long tTransactionID = _cEngineLayer.GenerateId();
                CParams _playAudioToneReqParams = new CParams();
                _playAudioToneReqParams.m_strEvent = "play_audio_tone_req";
                _playAudioToneReqParams.m_strTxnId = tTransactionID.ToString();
                _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, tTransactionID.ToString(), "REQUEST TO PLAY AUDIO TO.");

                CTransactionTask tTransTask = new CTransactionTask();
                tTransTask.m_nTransactionTask = Command.ECMD_PLAY_AUDIO_TONE_REQ;
                m_mapOfTransactionIDtoTask[_playAudioToneReqParams.m_strTxnId] = tTransTask;
                byte[] _setTonesReqBody = _cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizePlayTonesReqMessage(_playAudioToneReqParams, strData);
                _cEngineLayer.postTransportNotification(Command.ECMD_PLAY_AUDIO_TONE_REQ, _setTonesReqBody, tTransactionID);
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "Set Audio Tones Handling Failed: " + genErr.ToString());
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;

        }

        /// <summary>
        /// Returns 0 when the login handler reports logged in, and -1 otherwise, including when
        /// reading the login state throws.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                if (_cEngineLayer.m_tLoginHandler.IsLogin)
                {
                    return 0;
                }
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, genErr.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(genErr.Message, genErr, FormDisplayType.FastRefreshOnTouch);
            }
            return -1;
        }

        /// <summary>
        /// For a KN_OPTYPE_MSISDN_CHANGE_ACTIVATION request, formats the audit template stored for
        /// ECMD_SEND_QUIT_AUDIT_MSG with the dispatcher's current name and MDN, in that order. It
        /// records the result as the audit parameters and tells the UI the user ID changed. Any
        /// other request type is ignored, and the stored MDN itself is not updated here.
        /// </summary>
        private Command HandleChangeMDNNotify(string msgBody)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            Command cReturn = Command.ECMD_INVALID;
            try
            {
                CServerReqNtfy tMSISDNChangeNotify = _cEngineLayer.m_DispatchXMLDecoder.Deserialize<CServerReqNtfy>(msgBody);

                switch (tMSISDNChangeNotify.serverReqNtfyBody.RequestType)
                {
                    case "KN_OPTYPE_MSISDN_CHANGE_ACTIVATION":
                        {
                            _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, " ", "Received Dispatcher MDN Chnage Notificaiton");
                            string message = string.Format(_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.ECMD_SEND_QUIT_AUDIT_MSG].Message, _cEngineLayer.m_DispatcherInfo.m_strDispatcherName, _cEngineLayer.m_DispatcherInfo.m_strDispatcherMDN);
                            _cEngineLayer.SetAuditParameters(AuditCommands.ECMD_SEND_QUIT_AUDIT_MSG, message);

                            _cEngineLayer.SendUINotification(UINotificationEvent.MSG_EVENT_USERID_CHANGE, "200", "Success");
                        }
                        break;
                    default:
                        {

                        }
                        break;
                }
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "Dispatcher MDN Chnage Notificaiton Failed::" + genErr.ToString());
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return cReturn;
        }
        /// <summary>
        /// Reads only the status of the first notify entry; an empty collection makes the index
        /// throw, and the catch logs it. Only "down" produces an audit record and a UI
        /// notification.
        /// </summary>
        private Command HandleSetPartialServiceNotify(string msgBody)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command cReturn = Command.ECMD_INVALID;
            try
            {
                CSetPartialServiceNotify tSetPartialServiceNotifyBody = _cEngineLayer.m_DispatchXMLDecoder.Deserialize<CSetPartialServiceNotify>(msgBody);

                switch (tSetPartialServiceNotifyBody.tSetPartialServiceNotifyBody.setPartialServiceNotifyBodyContent[0].Status)
                {
                    case "down":
                        {
                            _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, " ", "PARTIAL SERVICE DOWN.");

                            // No format arguments are supplied, so the template must contain no
                            // placeholders, or string.Format throws FormatException.
                            string message = string.Format(_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.ECM_SET_PARTIAL_SERVICE_AUDIT].Message);
                            _cEngineLayer.SetAuditParameters(AuditCommands.ECM_SET_PARTIAL_SERVICE_AUDIT, message);

                            _cEngineLayer.SendUINotification(UINotificationEvent.MSG_EVENT_SET_PARTIAL_SERVICE_DOWN, "200", "Success");
                        }
                        break;
                    default:
                        {

                        }
                        break;
                }
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "PARTIAL SERVICE DOWN. FAILED: " + genErr.ToString());
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return cReturn;
        }

        /// <summary>
        /// Sends the requested partial-service value in the reused params with a new transaction
        /// ID; unlike the audio-tone requests, it records no pending task.
        /// </summary>
        private Command HandleSetPartialService(string msgBody)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command cReturn = Command.ECMD_INVALID;
            try
            {
                m_tSetPartialService.m_strEvent = "set_partial_service_req";
                long tTransactionID = _cEngineLayer.GenerateId();
                m_tSetPartialService.m_strTxnId = Convert.ToString(tTransactionID);
                m_tSetPartialService.m_strPartialService = msgBody;
                byte[] setPartialSerReq = _cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeSetPartialServiceBody(m_tSetPartialService);
                _cEngineLayer.postTransportNotification(Command.ECMD_SET_PARTIAL_SERVICE_REQ, setPartialSerReq, tTransactionID);
            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, "SET PARTIAL SERVICE FAILED." + genErr.Message);
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return cReturn;
        }
        /// <summary>
        /// ENDED stops the ECMD_SYNCH_END command timer, sets IsSyncEnd and reports 200 to the UI.
        /// ABORTED and FAILURE report 400 without stopping the timer or setting the flag. BEGIN
        /// only logs, and any other status is ignored.
        /// </summary>
        private Command HandleSyncEnd(string msgBody)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command cReturn = Command.ECMD_INVALID;
            try
            {
                CSynchProgress tSynchNotifyBody = _cEngineLayer.m_DispatchXMLDecoder.Deserialize<CSynchProgress>(msgBody);
                switch (tSynchNotifyBody.tSynchNotifyBody.SyncStatus)
                {
                    case "BEGIN":
                        _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, " ", "SYNCH BEGIN NOTIFICATION.");
                        break;
                    case "ENDED":
                        _cEngineLayer.ModuleLoader.StopCommandTimer(Command.ECMD_SYNCH_END);
                        IsSyncEnd = true;
                        _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, " ", "SYNCH END NOTIFICATION.");
                        _cEngineLayer.postAuditMessage("SYNCSTATUS", "SYNC END NOTIFICATION", 0, "");
                        _cEngineLayer.SendUINotification(UINotificationEvent.ECMD_SYN_END, "200", "Success");
                        break;
                    case "ABORTED":
                    case "FAILURE":
                        _cEngineLayer.SendUINotification(UINotificationEvent.ECMD_SYN_END, "400", "Failure");
                        break;
                }
                

            }
            catch (Exception genErr)
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "PROCESS SYNCH END NOTIFICATION. FAILED: " + genErr.ToString());
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return cReturn;
        }

        /// <summary>
        /// Has no try block of its own, so an exception here is caught by HandleMessages. The timer
        /// is stopped and IsRegAllSuccess is set before the UI is told, so DeviceHandler's
        /// precondition already passes when the UI hears of success.
        /// </summary>
        private Command HandleRegAllSuccess(string msgBody)
        {
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _cEngineLayer.ModuleLoader.StopCommandTimer(Command.ECMD_REG_ALL_USER_SUCCESS);
            Command cReturn = Command.ECMD_INVALID;
            {
                _cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, " ", "REG ALL SUCCESS NOTIFICATION.");
                IsRegAllSuccess = true;
                _cEngineLayer.SendUINotification(UINotificationEvent.ECMD_REGISTER_NOTIFY, "200", "Success");
            }
            _cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return cReturn;
        }
   }
}
