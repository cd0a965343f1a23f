/*
 * Handles the engine layer's log-upload commands: it sends upload requests to the transport,
 * tracks files and transactions that are in flight, and passes results to the UI. HandleMessages
 * routes each command to one private handler. HandleLogUploadRequest records the file name in
 * processingFiles and the transaction in m_mapOfTransactionIDtoTask before it serializes and posts
 * the request. HandleLogUploadResponse takes the transaction out of the map and releases the file
 * only for codes other than "202". For "202", HandleLogUploadNotify releases the file later and
 * reports the final status. A server request schedules a post to the app launcher, delayed by the
 * requested number of minutes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dispatcher.Exception;
using ModuleLoader;

namespace EngineLayerDLL
{
    public class LogUploadHandler : CHandler
    {
        /// <summary>
        /// Folder of the executing assembly, set in the constructor.
        /// </summary>
        private string _applicationPath = string.Empty;  
        private string tempLogFolder = "TempLog";
        private string _messageFormat = "{0}|{1}|{2}|{3}";

        /// <summary>
        /// Maps file name, without its folder, to the transaction ID that requested it. An entry is
        /// added on request and removed by a non-202 response or by a notify. Files with the same
        /// name in different folders count as the same file here.
        /// </summary>
        Dictionary<string, string> processingFiles = new Dictionary<string, string>();

        CEngineLayer m_tEngineLayer;

        /// <summary>
        /// Maps the normalized transaction ID string to its task, which holds the full local path.
        /// Entries are added on request and removed when the matching response arrives.
        /// </summary>
        Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();

        /// <summary>
        /// Prefix put in front of this handler's log text.
        /// </summary>
        string logMsg = "LOGUPLOAD :: ";

        bool IsLogUpLoadToRLS = false;

        public LogUploadHandler(CEngineLayer tEngineLayer)
        {
            m_tEngineLayer = tEngineLayer;
            _applicationPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Returns 0 when the precondition passes and the switch finishes. That includes commands
        /// that match no case, and handlers that failed, because every handler catches its own
        /// exceptions. Returns -1 when the precondition fails or when an exception escapes, such as
        /// an InvalidCastException if tMessage is not a CEngineLayerMessage.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", string.Format("{0} :: {1}.{2}, Commaned : {3}", "ENTER :: ", this.GetType().FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, nCommand));
            try
            {
                if (PreConditionCheck() == 0)
                {
                    CEngineLayerMessage tEngineMessage = (CEngineLayerMessage)tMessage;

                    switch (nCommand)
                    {
                        case Command.LOG_UPLOAD_SERVER_REQ: HandleLogUploadServerRequest(tEngineMessage.m_strMessage); break;
                        case Command.LOG_UPLOAD_REQ: HandleLogUploadRequest(tEngineMessage.m_strMessage, tEngineMessage.TrnID); break;
                        case Command.LOG_UPLOAD_RES: HandleLogUploadResponse(tEngineMessage.m_strMessage); break;
                        case Command.LOG_UPLOAD_NTFY: HandleLogUploadNotify(tEngineMessage.m_strMessage); break;
                    }


                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", string.Format("{0} :: {1}.{2}, Commaned : {3}", "EXIT :: ", this.GetType().FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, nCommand));

                    return 0;
                }
            }
            catch (System.Exception anexp)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, anexp.ToString());
                ExceptionManager.Instance.Display(anexp.Message, anexp, FormDisplayType.StatusStrip);
            }
            return -1;
        }

        /// <summary>
        /// Both branches return 0, so the result is 0 whether or not the user is logged in. It is
        /// -1 only when reading the login state throws, for example when m_tLoginHandler is null.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                if (m_tEngineLayer.m_tLoginHandler.IsLogin == true)
                {
                    return 0;
                }
                return 0;
            }
            catch (System.Exception anExp)
            {
                ExceptionManager.Instance.Display(anExp.Message, anExp, FormDisplayType.StatusStrip);
            }
            return -1;
        }

        /// <summary>
        /// Starts an upload for a local file path. The transaction ID is supplied by the caller and
        /// must parse as a long.
        /// </summary>
        private void HandleLogUploadRequest(string filePath, string trnID)
        {
            try
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, trnID, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);


                var fileName = Path.GetFileName(filePath);

                // A second request for a file name that is already pending is only logged. Nothing
                // is sent and no new transaction is stored.
                if (processingFiles.Keys.Contains(fileName))
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, trnID, String.Format("{0}File is already in process. File Name : {1}", logMsg, fileName));
                    return;
                }
                
                processingFiles.Add(fileName, trnID); //Adding File in the dictionary.

                // The ID is normalized through long. For example, "0042" becomes 42 and then the
                // header ID "42". The map key is "42", while processingFiles keeps the original
                // "0042".
                long tmpTrnID = Convert.ToInt64(trnID); //Converting TrnID to long.

                XMLParser.LogUploadRequest tLogUploadReq = new XMLParser.LogUploadRequest();
                tLogUploadReq.Version = "1.0";
                tLogUploadReq.Header.Event = "upload_log_detail_req";
                tLogUploadReq.Header.TransactionID = tmpTrnID.ToString();
                // Splits the path for the message. For example, C:\Logs\app.log gives FilePath
                // "C:\Logs\" with its trailing backslash and FileName "app.log".
                tLogUploadReq.Body.FilePath = String.Format("{0}{1}", Path.GetDirectoryName(filePath), "\\");
                tLogUploadReq.Body.FileName = Path.GetFileName(filePath);

                CTransactionTask taskObj = new CTransactionTask();
                taskObj.m_nTransactionTask = Command.LOG_UPLOAD_REQ;
                taskObj.LogUploadFile = filePath;

                // Set with the indexer, so a reused transaction ID replaces the earlier task
                // instead of throwing.
                m_mapOfTransactionIDtoTask[tLogUploadReq.Header.TransactionID] = taskObj;

                Byte[] message = m_tEngineLayer.m_DispatchXMLEncoderSerializer.Seralize(tLogUploadReq, Command.LOG_UPLOAD_REQ);

                // When serialization returns null, the request is not posted and no audit entry is
                // written.
                if (message == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.WARNING, trnID, "Serilaize Log Upload Req Message is NULL. ");
                    return;
                }

                // Posts the serialized request on the numeric ID, then writes an audit entry under
                // the same ID.
                m_tEngineLayer.postTransportNotification(Command.LOG_UPLOAD_REQ, message, tmpTrnID);
                m_tEngineLayer.postAuditMessage("LOGUPLOADREQ", "LOG UPLOAD REQUEST", tmpTrnID, "");
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, trnID, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Matches a server response to its pending transaction by the header's transaction ID.
        /// </summary>
        private void HandleLogUploadResponse(string msgBody)
        {
            try
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                XMLParser.LogUploadResponse tLogUploadResponse = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<XMLParser.LogUploadResponse>(msgBody);
                
                if (tLogUploadResponse == null)
                {
                    return;
                }

                string trnID = tLogUploadResponse.Header.TransactionID;

                CTransactionTask taskObj;
                // TryGetValue leaves taskObj null when the ID is unknown. The null check below
                // relies on that.
                m_mapOfTransactionIDtoTask.TryGetValue(trnID, out taskObj);

                if (taskObj == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, trnID.ToString(), String.Format("{0}TRANSACTION DOES NOT EXIST.", logMsg));
                    return;
                }

                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, trnID, String.Format("{0}LOG UPLOAD RESPONSE DESCRIPTION: {1}, TrnID : {2} ", logMsg, tLogUploadResponse.Body.Status.Description, trnID));
                // Convert.ToInt64 throws for a non-numeric ID, and the outer catch logs it.
                m_tEngineLayer.postAuditMessage("LOGUPLOADRESP", "LOG UPLOAD RESPONSE Code:" + tLogUploadResponse.Body.Status.Code, Convert.ToInt64(trnID), "");

                // The transaction is removed whatever the status code is, so a later response with
                // the same ID counts as unknown.
                m_mapOfTransactionIDtoTask.Remove(trnID);

                // "202" leaves the file in processingFiles, where it waits for a notify. Any other
                // code releases the file name at once and sends the UI the code with the full path
                // from the stored task.
                if (tLogUploadResponse.Body.Status.Code != "202")
                {
                    processingFiles.Remove(Path.GetFileName(taskObj.LogUploadFile));
                    CUIEvent tEvent = new CUIEvent
                    {
                        m_nEvent = UINotificationEvent.LOGS_UPLOAD_COMAND_RESP,
                        m_strCode = tLogUploadResponse.Body.Status.Code,
                        m_sFileName = taskObj.LogUploadFile,
                        TrnID = trnID
                    };
                    m_tEngineLayer.SendUINotification(tEvent);
                }

                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "LOG UPLOAD DETAILS RESPONSE FAILED: " + ex.ToString());
            }
        }

        /// <summary>
        /// Handles the final result of an upload. The file is identified by the folder and name the
        /// notify carries, not by a transaction ID.
        /// </summary>
        private void HandleLogUploadNotify(string msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            string trnId = "";
            try
            {
                var tLogUploadResponse = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<XMLParser.LogUploadNotify>(msgBody);

                if (tLogUploadResponse == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "log Upload Ntfy msg is NULL");
                    return;
                }
                var folderPath = tLogUploadResponse.Body.FilePath;
                var fileName = tLogUploadResponse.Body.FileName;

                // For a tracked file, the transaction ID is recovered and the file is released. An
                // untracked file still produces a UI event, with an empty TrnID.
                if (processingFiles.Keys.Contains(fileName))
                {
                    trnId = processingFiles.Where(r => r.Key == fileName).FirstOrDefault().Value;
                    processingFiles.Remove(fileName);
                }
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.WARNING, trnId, "Ntfy Received. Status : " + tLogUploadResponse.Body.Status.Code);
                CUIEvent tEvent = new CUIEvent
                {
                    m_nEvent = UINotificationEvent.LOGS_UPLOAD_NTFY,
                    m_strCode = tLogUploadResponse.Body.Status.Code == "200" ? "200" : "400",
                    m_sFileName = Path.Combine(folderPath, fileName),
                    TrnID = trnId
                };                    
                m_tEngineLayer.SendUINotification(tEvent);                    
                
            }
            catch (Exception ex)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", "LOG UPLOAD NOTIFY FAILED: " + ex.ToString());
            }
            // Runs after success or after a caught exception, but not after the early return on a
            // null message.
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Handles a server request for application logs by scheduling a delayed post to the app
        /// launcher under a fresh ID.
        /// </summary>
        private void HandleLogUploadServerRequest(string msgBody)
        {
            try
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                var serverRequest = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<XMLParser.LogUploadServerRequest>(msgBody);
                if (serverRequest == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.WARNING, "Server Request For Apllication Logs Params NULL");
                    return;
                }
                var trnId = m_tEngineLayer.GenerateId().ToString();

                // Duration is in minutes. A non-numeric value throws here, so nothing is scheduled
                // and the error is logged.
                var duration = Convert.ToInt32(serverRequest.Body.Duration);

                m_tEngineLayer.postLoggertNotification(eLogMesssageType.WARNING,
                    string.Format("Server Request For Apllication Logs.Duration : {0}, TrnID : {1}", duration, trnId));

                // The wait runs on a thread-pool thread, so this method returns at once. The pool
                // thread stays blocked for the whole delay.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    // Converts minutes to milliseconds. For example, 5 gives 5 * 60 * 1000 =
                    // 300000 ms.
                    Thread.Sleep(duration * 60 * 1000);                    
                    // After the wait, posts code 502 with the generated ID to the app launcher.
                    ExceptionManager.Instance.PostToAppLauncher(trnId, 502, "Server Request for Debug Logs.");
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.WARNING, "Req Sent to App Launcher. TrnID : " + trnId);
                }
                );
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }
    }
}
