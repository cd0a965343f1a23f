using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Odbc;
using System.Reflection;    //For getting the method name using reflection

using XMLParser;
using ModuleLoader;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    public abstract class CHandler
    {
        //Handle the message
        public abstract int HandleMessages(ModuleLoader.Command nCommand, ref ModuleLoader.CMessage tMessage);

        //Check the preconditions
        public abstract int PreConditionCheck();

        public CHandler()
        {
        }
    }



    /*****************Handler for MTS***********************************/
    public class CActivationHandler : EngineLayerDLL.CHandler  
    {
        private CEngineLayer m_cEngineLayer;

        /// <summary>
        /// One params object is reused for every request, so each request overwrites the key, event
        /// and transaction ID of the last.
        /// </summary>
        private XMLParser.CActivationParams m_tActivationParams;

        //Activation State - states
        public ProcessState CurrentState
        {
            get;     
            private set;        //Private setter
        }

        //Mapping of a transaction ID to the different transactions
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();

        //Create the Activation Handler
        public CActivationHandler(CEngineLayer cEngineLayer)
        {
            ///Get the engine layer object
            m_cEngineLayer = cEngineLayer;
        }

        //Activation handler init
        public int InitializeActivationHandler()
        {
            // A failure here is only displayed; the params stay null and a later request fails in
            // its own catch.
            try
            {
                //Activation Params
                m_tActivationParams = new CActivationParams();
            }
            catch (Exception exc)
            {
                ExceptionManager.Instance.Display(exc.Message, exc);
            }
            //return - success
            return 0;
        }

        /*    Interface for Activation    */
        //Handle the message
        public override int HandleMessages(ModuleLoader.Command nCommand, ref ModuleLoader.CMessage tMessage)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            //Return value
            int nRetVal = 0;

            try
            {
                //Get the message body.
                CEngineLayerMessage cLayerMsg = (CEngineLayerMessage)tMessage;

                //Switch according to the state
                switch (nCommand)
                {
                    /********************Activation*****************************/
                    case ModuleLoader.Command.COMMAND_MTS2DISP_ACTIVATION_REQ:
                        //Activation Request
                        HandleActivationRequest(cLayerMsg.m_strMessage);
                        // The Command returned by each handler is dropped; this method always
                        // returns 0.
                        break;

                    case ModuleLoader.Command.COMMAND_DISP2MTS_ACTIVATION_RESP:
                        //Activation Response 
                        HandleActivationResponse(cLayerMsg.m_strMessage);
                        break;

                    case ModuleLoader.Command.COMMAND_DISP2MTS_ACTIVATION_NOTIFY:
                        //Notification
                        HandleActivationNotify(cLayerMsg.m_strMessage);
                        break;

                    // Any other command is ignored without logging.
                    default:
                        break;
                }//switch cCommand modified

                // Stays 0 even when the catch below runs, so callers cannot tell success from
                // failure.
                nRetVal = 0;
            }
            catch (Exception x)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, x.ToString());
                ExceptionManager.Instance.Display(x.Message,x);
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return (nRetVal);
        }


        /*  Interface for user authentication    */
        public override int PreConditionCheck()
        {
            // No precondition is checked; this always reports 0.
            return 0;
        }



        #region Activation

        //Activation Request @Handler
        Command HandleActivationRequest(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            //Return value - the message is forwarded to the transport layer
            Command eRetVal;

            try
            {
                //Fill the in the params
                m_tActivationParams.m_strActivationKey = msgBody;
                // The whole message body is taken as the activation key.
                m_tActivationParams.m_strEvent = "activation_req";

                // The ID is sent as a decimal string and parsed back with Convert.ToInt64 when the
                // response arrives.
                long transactionId = m_cEngineLayer.GenerateId();
                m_tActivationParams.m_strTxnId = Convert.ToString(transactionId);

                //Log to the file that we have received activation request
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.RECEIVE, m_tActivationParams.m_strTxnId, "GET ACTIVATION REQUEST.");

                //Log the message to the audit
                m_cEngineLayer.postAuditMessage("ACTIVATION", "HANDLING ACTIVATION REQUEST", transactionId);

                //Create the task
                CTransactionTask TransactionTask = new CTransactionTask();
                TransactionTask.m_nTransactionTask = Command.COMMAND_MTS2DISP_ACTIVATION_REQ;

                //Add to the respective lists.
                m_mapOfTransactionIDtoTask[m_tActivationParams.m_strTxnId] = TransactionTask;

                //Serialize the Activation message
                byte[] txnMsg = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeActivationMessage(m_tActivationParams);

                //Send the serialized message to the transport layer
                m_cEngineLayer.postTransportNotification(Command.COMMAND_MTS2DISP_ACTIVATION_REQ,
                    txnMsg,
                    transactionId);

                // The timer is started only after the send, so a failure while serializing or
                // sending leaves it stopped and returns COMMAND_MTS2DISP_ERROR_NOTIFY.
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, m_tActivationParams.m_strTxnId, "GET ACTIVATION REQUEST. SENT TO TRANSPORT LAYER.");

                //Next state is waiting for response.
                eRetVal = Command.COMMAND_MTS2DISP_ACTIVATION_RESP;

                //Start the activation timer
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.COMMAND_MTS2DISP_ACTIVATION_REQ, true);
            }
            catch (Exception x)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "GET ACTIVATION REQUEST. FAILURE TO SEND: " + x.ToString());
                eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return (eRetVal);
        }

        //Activation Response
        Command HandleActivationResponse(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            //Return value
            Command eRetVal = Command.COMMAND_NONE;

            try
            {
                //Process the message body
                CActivationResponseDeserialization cActivationResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CActivationResponseDeserialization>(msgBody);

                //Get the transaction ID
                string strTransactionID = cActivationResponse.cHeader.TransactionID;
                // Throws on a missing or non-numeric transaction ID; the catch below then logs it
                // and the method returns COMMAND_NONE.
                long transactionId = Convert.ToInt64(strTransactionID);
                //Log to the audit
                m_cEngineLayer.postAuditMessage(
                    "ACTIVATION",
                    "ACTIVATION RESPONSE DESCRIPTION: " + cActivationResponse.cDispatcherBody.cDispatcherStatus.Description,
                    transactionId);

                //Get the task from the Task list
                CTransactionTask xmlMessage;
                // A response whose ID was never sent, or was already answered, finds no task and
                // is not processed further.
                m_mapOfTransactionIDtoTask.TryGetValue(strTransactionID, out xmlMessage);

                //Make sure the txnid was valid.
                if (xmlMessage == null)
                {
                    //Do not process further
                    //Log the description
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, strTransactionID, "HANDLING ACTIVATION RESPONSE. TRANSACTION DOES NOT EXIST.");
                    eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;   //This is go back to the CE
                }
                else
                {
                    //Log the description
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, strTransactionID, "HANDLING ACTIVATION RESPONSE. DESCRIPTION: " + cActivationResponse.cDispatcherBody.cDispatcherStatus.Description);

                    //Remove the transaction id from the list.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);

                    //Check for the return value
                    switch (cActivationResponse.cDispatcherBody.cDispatcherStatus.Code)
                    {
                        //SUCCESS, No errors
                        case "200":
                            eRetVal = Command.COMMAND_DISP2MTS_ACTIVATION_REQ;
                            break;

                        //In progress
                        case "202":
                            //The activation is still in progress, display it in the UI
                            eRetVal = Command.COMMAND_MTS2DISP_ACTIVATION_NOTIFY;
                            // The "202" code tells the screen the activation is still running, not
                            // complete.
                            m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "202", "ACTIVATING");
                            break;

                        case "400":
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.COMMAND_MTS2DISP_ACTIVATION_REQ);
                            m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "400", "");
                            eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;   //This is go back to the CE
                            break;

                        case "412":
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.COMMAND_MTS2DISP_ACTIVATION_REQ);
                            m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "412", "");
                            eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;   //This is go back to the CE
                            break;

                        // 500, 503 and any unlisted code all stop the timer and show the screen
                        // the same code, "400".
                        case "500":
                        case "503":
                        default:
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.COMMAND_MTS2DISP_ACTIVATION_REQ);
                            //Some unknown error - This is go back to the CE
                            m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "400", "");
                            eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;
                            break;
                    }//switch
                }
            }
            catch (Exception exc)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "HANDLING ACTIVATION RESPONSE. FAILED: " + exc.ToString());
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return (eRetVal);
        }

        //Activation Notify
        Command HandleActivationNotify(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);


            //stop the timer for the activation.
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.COMMAND_MTS2DISP_ACTIVATION_REQ);

            //Return value
            Command eRetVal = Command.COMMAND_NONE;

            try
            {
                //Process the message body
                CActivationNotifyResponseDeserialization cActivationNotifyResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CActivationNotifyResponseDeserialization>(msgBody);

                //Log the Message
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ACTIVATION NOTIFY." + cActivationNotifyResponse.cDispatcherBody.cDispatcherStatus.Description);

                //Log to the audit
                m_cEngineLayer.postAuditMessage(
                    "ACTIVATION",
                    "ACTIVATION NOTIFY DESCRIPTION: " + cActivationNotifyResponse.cDispatcherBody.cDispatcherStatus.Description
                    );

                //check for the status
                switch (cActivationNotifyResponse.cDispatcherBody.cDispatcherStatus.Code)
                {
                    //Response success, no errors
                    case "200":
                        {
                            //Send the message to the User interface -  The activation successfull
                            CUIEvent UINotification = new CUIEvent();
                            UINotification.m_nEvent = UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE; //UINotificationEvent
                            UINotification.m_strCode = "200";
                            UINotification.m_strStatusString = "ACTIVATED SUCCESSFULLY";  
                            UINotification.m_strCapabilites = cActivationNotifyResponse.cDispatcherBody.ClientCapabilities;

                            //Log Entry into the database for fool-proof user authentication
                            string strParameters = string.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.APP_ACTIVATION].Message);
                            m_cEngineLayer.SetAuditParameters(AuditCommands.APP_ACTIVATION, strParameters);

                            //Send the message to the UI
                            m_cEngineLayer.SendUINotification(UINotification);

                            //Success
                            eRetVal = Command.COMMAND_DISP2MTS_ACTIVATION_REQ;
                            break;
                        }

                    case "412":
                        {
                            //Send the message to the UI
                            m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "412", "");
                            eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;   //This is go back to the CE
                            break;
                        }
                    case "500":
                    case "503":
                        {
                            //Send the message to the UI
                            m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "400", "");
                            eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;   //This is go back to the CE
                            break;
                        }
                    default:
                        {
                            //Some unknown error - This is go back to the CE
                            m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "400", "");
                            eRetVal = Command.COMMAND_MTS2DISP_ERROR_NOTIFY;
                            break;
                        }
                }//switch end

            }
            catch (Exception exc)
            {
                // Any failure to read or handle the notify shows the screen a "400" result, and
                // the method returns COMMAND_NONE.
                m_cEngineLayer.SendUINotification(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "400", "");

                //failure to activate
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "ACTIVATION NOTIFY. FAILED: " + exc.ToString());
            }

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return (eRetVal);
        }

        #endregion Activation
    }//end class
}
