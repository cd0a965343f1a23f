/*
 * Sends a track-app event to the server and matches its reply by transaction ID. HandleMessages
 * routes CMD_TRACKAPP_EVENT to HandleTrackAppEvent. That method builds and serializes a request,
 * records a pending task under a fresh ID, posts the request to transport and starts a command
 * timer. CMD_TRACKAPP_EVENT_RESPONSE goes to HandleTrackAppEventResponse, which stops that timer,
 * looks up and removes the task, and maps the status code to a result command and, in some cases,
 * a UI notification. InitializeTrackAppEventHandler must run before any event is sent, because it
 * creates the shared parameter object that each send writes its event name and ID into.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ModuleLoader;
using XMLParser;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    /// <summary>
    /// Only hands the state and command to StateTransition; it adds no behaviour of its own.
    /// </summary>
    class CTrackAppEventStateTransition : StateTransition
    {
        public CTrackAppEventStateTransition(ProcessState nCurrentState, Command nCommand)
            : base(nCurrentState, nCommand)
        {

        }
    }

    public class CTrackAppEventHandler : CHandler
    {
        public ProcessState CurrentState { get; private set; }
        public bool IsTrackAppEvent { get; set; }

        /// <summary>
        /// Reused by every send: each call overwrites the event name and transaction ID, so it
        /// holds only the latest request's values.
        /// </summary>
        private XMLParser.CTrackAppEventInitParams m_tTrackAppEventInitParams;
        private CEngineLayer m_tEngineLayer;

        /// <summary>
        /// Pending requests keyed by the decimal transaction ID string. An entry is added on send
        /// and removed when a matching response arrives, so a second response with the same ID is
        /// treated as unknown.
        /// </summary>
        private Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<String, CTransactionTask>();

        public CTrackAppEventHandler(CEngineLayer tEngineLayer)
        {
            this.m_tEngineLayer = tEngineLayer;
        }

        /// <summary>
        /// Returns SUCCESS even when setup throws; the exception is only displayed.
        /// </summary>
        public int InitializeTrackAppEventHandler()
        {
            try
            {
                this.CurrentState = ProcessState.IDLE;

                m_tTrackAppEventInitParams = new XMLParser.CTrackAppEventInitParams();
            }
            catch (Exception exp)
            {
                ExceptionManager.Instance.Display(exp.Message, exp);
            }

            return (int)ProcessingResult.SUCCESS;
        }

        /// <summary>
        /// Casts the message to CEngineLayerMessage, so any other message type throws and ends in
        /// the catch below. Commands other than the two track-app ones are ignored, and SUCCESS is
        /// returned in every case. Unlike the wake-up handler, no PreConditionCheck is run here.
        /// </summary>
        public override int  HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

 
               try
                {
                    CEngineLayerMessage tEngineMessage = (CEngineLayerMessage)tMessage;

                    switch (nCommand)
                    {
                        case Command.CMD_TRACKAPP_EVENT:
                            HandleTrackAppEvent(tEngineMessage.m_strMessage);
                            break;

                        case Command.CMD_TRACKAPP_EVENT_RESPONSE:
                            HandleTrackAppEventResponse(tEngineMessage.m_strMessage);
                            break;
                    }
                }
                catch (Exception exp)
                {
                    this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_CRITICAL, exp.ToString());
                    ExceptionManager.Instance.Display(exp.Message, exp);
                }
           

            this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return (int)ProcessingResult.SUCCESS;
        }

        /// <summary>
        /// Always SUCCESS; this handler places no conditions on network or login state.
        /// </summary>
        public override int PreConditionCheck()
        {
            return (int)ProcessingResult.SUCCESS;
        }

         /// <summary>
         /// Returns CMD_TRACKAPP_EVENT_RESPONSE_WAIT once the request is posted and the timer
         /// started. It returns CMD_NULL if any step throws, such as when
         /// InitializeTrackAppEventHandler has not run and the parameter object is null.
         /// </summary>
         private Command HandleTrackAppEvent(String msgBody)
         {
             this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
             
             Command nCommand = Command.CMD_NULL;
            try
            {
               
                this.m_tTrackAppEventInitParams.m_strEvent = "trackappevent_req";

                // The numeric ID becomes both the string key of the pending map and the header's
                // TransactionID; the response handler parses it back with Convert.ToInt64.
                long lnTransactionID = this.m_tEngineLayer.GenerateId();
                this.m_tTrackAppEventInitParams.m_strTxnId = Convert.ToString(lnTransactionID);

               
                this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, this.m_tTrackAppEventInitParams.m_strTxnId, "SENDING TRACK APP EVENT.");
                                
                this.m_tEngineLayer.postAuditMessage("APPSTART", "TRACK APP EVENT", lnTransactionID, "");


                //Transaction Processing
                CTransactionTask tTransactionTaskInitialize = new CTransactionTask();

                tTransactionTaskInitialize.m_nTransactionTask = Command.CMD_TRACKAPP_EVENT_RESPONSE;

                // The event type is kept with the task so the response handler can pass it to the
                // UI and check for UI_READY.
                tTransactionTaskInitialize.TrackAppEventType = msgBody;
                 
                // Indexer assignment replaces any entry already under this ID rather than
                // throwing.
                this.m_mapOfTransactionIDtoTask[this.m_tTrackAppEventInitParams.m_strTxnId] = tTransactionTaskInitialize;

                
                // generate XML and send it to transport
                XMLParser.CTrackAppEvent tTrackAppEvent = new XMLParser.CTrackAppEvent();


                tTrackAppEvent.tHeader.Event = this.m_tTrackAppEventInitParams.m_strEvent;
                tTrackAppEvent.tHeader.TransactionID = this.m_tTrackAppEventInitParams.m_strTxnId;

                
                tTrackAppEvent.tLogOutBody.trackAppEvent.EventType = msgBody;


                Byte[] byMessage = this.m_tEngineLayer.m_DispatchXMLEncoderSerializer.Seralize<CTrackAppEvent>(tTrackAppEvent, Command.CMD_TRACKAPP_EVENT);

                this.m_tEngineLayer.postTransportNotification(Command.CMD_TRACKAPP_EVENT, byMessage, lnTransactionID);

                nCommand = Command.CMD_TRACKAPP_EVENT_RESPONSE_WAIT;
                // The timer is started only after the message has been posted;
                // HandleTrackAppEventResponse stops it under the same command.
                this.m_tEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_TRACKAPP_EVENT, true);
             }
            catch (Exception exp)
            {
                this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_CRITICAL, "SENDING TRACK APP EVENT FAILED." + exp.Message);
            }

            this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return nCommand;
        }

        private Command HandleTrackAppEventResponse(String msgBody)
        {
            this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Stopped before the try, so the timer ends even when the response cannot be parsed or
            // matches no pending task.
            this.m_tEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_TRACKAPP_EVENT);

     
            Command nCommand = Command.CMD_NULL;

            try
            {
                CTrackAppEventResponse tUserLoginResponse = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<CTrackAppEventResponse>(msgBody);
                String strTransactionID = tUserLoginResponse.tHeader.TransactionID;
                // A non-numeric ID throws here, and the method then returns CMD_NULL through the
                // catch.
                long lnTransactionID = Convert.ToInt64(strTransactionID);

               this.m_tEngineLayer.postAuditMessage("APPSTART", "TRACKAPP EVENT: " + tUserLoginResponse.tTrackAppEventResponseBody.tTrackAppEventRespStatus.Description, lnTransactionID, "");

                CTransactionTask tTransactionTaskInitialize = null;
                m_mapOfTransactionIDtoTask.TryGetValue(strTransactionID, out tTransactionTaskInitialize);
                // An ID with no pending task, including a repeated reply, yields
                // CMD_TRACKAPP_EVENT_FAILED with no UI notification.
                if (tTransactionTaskInitialize == null)
                {
                    this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW,strTransactionID, "HANDLING TRACKAPP EVENT RESPONSE. TRANSACTION DOES NOT EXIST.");
                    nCommand = Command.CMD_TRACKAPP_EVENT_FAILED;
                }
                else
                {
                    this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, strTransactionID, "HANDLING TRACKAPP EVENT RESPONSE. DESCRIPTION: "+ tUserLoginResponse.tTrackAppEventResponseBody.tTrackAppEventRespStatus.Description);
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);

                    // Only 200 always notifies the UI. For the other codes, the UI hears about the
                    // result only while IsRegAllSuccess is false or the event was UI_READY.
                    // Example: code 404 for a UI_READY event falls to default, sends "400" to the
                    // UI and returns CMD_TRACKAPP_EVENT_FAILED.
                    switch (tUserLoginResponse.tTrackAppEventResponseBody.tTrackAppEventRespStatus.Code)
                    {
                        case "200":
                                                        // SUCCESSFUL RESPONSE RECIEVED, PROCESS IT
                              nCommand = Command.CMD_TRACKAPP_EVENT_SUCCESS;

                            this.m_tEngineLayer.SendUINotification(UINotificationEvent.NW_STATUS_TRACK_APP_EVENT_RESPONSE, "200", tTransactionTaskInitialize.TrackAppEventType);

                            break;

                        case "400":
                               //Bad Request Recieved
                            if (this.m_tEngineLayer.m_tGenericHandler.IsRegAllSuccess == false || tTransactionTaskInitialize.TrackAppEventType == "UI_READY")
                            {
                                this.m_tEngineLayer.SendUINotification(UINotificationEvent.NW_STATUS_TRACK_APP_EVENT_RESPONSE, "400", tTransactionTaskInitialize.TrackAppEventType);
                            }
                            nCommand = Command.CMD_TRACKAPP_EVENT_FAILED;
                            break;

                        // 412 counts as success. Under the same condition it only writes a
                        // high-priority log entry and sends nothing to the UI.
                        case "412":
                            if (this.m_tEngineLayer.m_tGenericHandler.IsRegAllSuccess == false || tTransactionTaskInitialize.TrackAppEventType == "UI_READY")
                            {
                                this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_HIGH, " ", "Recieved Track app event Pre-Condition Fialed response");
                            }
                            nCommand = Command.CMD_TRACKAPP_EVENT_SUCCESS;
                            break;

                        case "500":
                            if (this.m_tEngineLayer.m_tGenericHandler.IsRegAllSuccess == false || tTransactionTaskInitialize.TrackAppEventType == "UI_READY")
                            {
                                this.m_tEngineLayer.SendUINotification(UINotificationEvent.NW_STATUS_TRACK_APP_EVENT_RESPONSE, "500", tTransactionTaskInitialize.TrackAppEventType);
                            }

                           nCommand = Command.CMD_TRACKAPP_EVENT_FAILED;
                            break;
                        case "503":
                            if (this.m_tEngineLayer.m_tGenericHandler.IsRegAllSuccess == false || tTransactionTaskInitialize.TrackAppEventType == "UI_READY")
                            {
                                this.m_tEngineLayer.SendUINotification(UINotificationEvent.NW_STATUS_TRACK_APP_EVENT_RESPONSE, "503", tTransactionTaskInitialize.TrackAppEventType);
                            }

                 nCommand = Command.CMD_TRACKAPP_EVENT_FAILED;
                            break;

                        default:
                            if (this.m_tEngineLayer.m_tGenericHandler.IsRegAllSuccess == false || tTransactionTaskInitialize.TrackAppEventType == "UI_READY")
                            {
                                this.m_tEngineLayer.SendUINotification(UINotificationEvent.NW_STATUS_TRACK_APP_EVENT_RESPONSE, "400", tTransactionTaskInitialize.TrackAppEventType);
                            }
                            nCommand = Command.CMD_TRACKAPP_EVENT_FAILED;
                            break;
                    }


                }

            }
            catch (Exception exp)
            {
                this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_CRITICAL, " ", "HANDLING TRACKAPP EVENT RESPONSE. FAILED: " + exp.ToString());
            }

            this.m_tEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return nCommand;
        }
     
    }
}
