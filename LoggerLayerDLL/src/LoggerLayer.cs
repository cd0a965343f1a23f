/*
 * Runs a single shared logger that hands log text to log4net through a message queue instead of
 * writing it directly. Callers get the instance from GetLogger and call InitilaizeLoggerInterface
 * once. That call loads the log4net configuration, creates the two named loggers and starts a
 * background worker. After that, postLoggertNotification packs the message type and text into a
 * queue message and sends it through the poster wrapper. The worker reads from the receiver
 * wrapper, timestamps each body and passes it through Crypto.Encrypt. It then routes the result to
 * a log level, or to the audit logger, by the type carried in AppSpecific.
 */
using System;
using ModuleLoader;
using System.Threading;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net;
using Dispatcher_Queue;
using System.Timers;
using DispatcherShared;
using System.Messaging;

namespace LoggerLayerDLL
{
    /// <summary>
    /// Only m_nHeartBeatPing is an instance field left without [NonSerialized]; the static
    /// singleton reference is not serialized either.
    /// </summary>
    [Serializable]
    public class CLogger : ILoggerLayerInterface
    {
        [NonSerialized]
        private ILog m_intflogger;
        [NonSerialized]
        private ILog _auditlogger;
        [NonSerialized]
        private BackgroundWorker m_LoggerBackGroundWorker;
        /// <summary>
        /// Single shared instance, created on the first GetLogger call and returned on every later
        /// call.
        /// </summary>
        private static CLogger m_zLogger;
        [NonSerialized]
        private IModuleLoader m_intfModuleLoader;
        /// <summary>
        /// Starts at 4 and is replaced during initialization by the HEARTBEATPINGSEC parameter.
        /// </summary>
        private int m_nHeartBeatPing;
        [NonSerialized]
        private Disp_QueueWrapper _loggerReceiverWrapper;
        [NonSerialized]
        private Disp_QueueWrapper _loggerPosterWrapper;

        /// <summary>
        /// Private, so instances come only from GetLogger; both queue wrappers use the same queue
        /// type and differ only in the first flag, with the true one read by the worker and the
        /// false one written by postLoggertNotification.
        /// </summary>
        private CLogger()
        {
            m_intflogger = null;
            _auditlogger = null;
            this.m_LoggerBackGroundWorker = null;
            m_intfModuleLoader = null;
            m_nHeartBeatPing = 4;
            _loggerReceiverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, DispatcherShared.QueueType.QUEUE_INPUTQUEUE), false);
            _loggerPosterWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.QUEUE_INPUTQUEUE), false);
        }
        private static void OnHeartBeat_Elapsed(System.Object source, ElapsedEventArgs e)
        {
        }

        public static ILoggerLayerInterface GetLogger()
        {
            if (m_zLogger == null)
            {
                m_zLogger = new CLogger();
            }

            return m_zLogger;
        }

        /// <summary>
        /// Returns 0 on success and -1 if any step throws, printing the exception to the console;
        /// RunWorkerAsync runs after the try block in both cases.
        /// </summary>
        public int InitilaizeLoggerInterface(IModuleLoader intfModuleLoader)
        {
            int nLocalRetVal = 0;
            try
            {
                // Must be set before the worker starts, because DoWork calls GetHeartBeatInterface
                // on it.
                m_intfModuleLoader = intfModuleLoader;

                m_LoggerBackGroundWorker = new BackgroundWorker();
                m_LoggerBackGroundWorker.WorkerReportsProgress = true;
                m_LoggerBackGroundWorker.WorkerSupportsCancellation = true;

                m_LoggerBackGroundWorker.DoWork += new DoWorkEventHandler(LoggerBackGroundWorker_DoWork);
                m_LoggerBackGroundWorker.ProgressChanged += new ProgressChangedEventHandler(LoggerBackGroundWorker_ProgressChanged);
                m_LoggerBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoggerBackGroundWorker_RunWorkerCompleted);

                // Non-numeric text makes Convert.ToInt32 throw, which sends control to the catch
                // and makes the method return -1.
                m_nHeartBeatPing = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("HEARTBEATPINGSEC"));

                // The config file is looked up in the same folder as the executing assembly, under
                // the name held in LoggerLayerConstantValue.strLogName.
                string strConfigFile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), LoggerLayerConstantValue.strLogName);
                FileInfo configFile = new FileInfo(strConfigFile);
                // Set before configuring so the config can use the LogFolder property when it is
                // read; ConfigureAndWatch also reloads the file when it changes.
                GlobalContext.Properties["LogFolder"] = "DispatchConsole";
                log4net.Config.XmlConfigurator.ConfigureAndWatch(configFile);

                // Both loggers have to exist before the worker runs, because DoWork writes through
                // them.
                m_intflogger = LogManager.GetLogger("DispatchConsoleLog");
                _auditlogger = LogManager.GetLogger("DispatchConsoleAuditLog");


                this.StartProcessing();

                nLocalRetVal = 0;
            }
            catch (Exception exp)
            {
                nLocalRetVal = -1;
                Console.WriteLine(exp.ToString());
            }
            m_LoggerBackGroundWorker.RunWorkerAsync();
            return nLocalRetVal;
        }

        public int StartProcessing()
        {

            return 0;

        }

        public int UninitializeLoggerInterface()
        {
            postLoggertNotification(eLogMesssageType.LOGTYPE_ERROR, "", "============DISPATCH CONSOLE UI ENDED==============");
            return 0;
        }

        /// <summary>
        /// The message type travels as its integer value in AppSpecific and is cast back in DoWork;
        /// failures are printed to the console and never reach the caller.
        /// </summary>
        public void postLoggertNotification(eLogMesssageType MsgType, string strTransactionID, string strLogMessage)
        {
            try
            {
                Disp_QueueMessage m_intfQueueMessage = new Disp_QueueMessage();

                m_intfQueueMessage.QueueMessageFormat.Label = "Log123";

                m_intfQueueMessage.QueueMessageFormat.AppSpecific = Convert.ToInt32(MsgType);
                string strLogMsg;
                // Example: ID "T1" and message " ready " give "GENRLAYER \t\tTXNID : T1ready",
                // joined with no separator; a null strLogMessage makes Trim throw, which the catch
                // prints.
                strLogMsg = "GENRLAYER \t\tTXNID : " + strTransactionID;
                strLogMsg = strLogMsg + strLogMessage.Trim();
                m_intfQueueMessage.QueueMessageFormat.Body = strLogMsg;

                _loggerPosterWrapper.SendMessage(m_intfQueueMessage);
            }
            catch (System.Exception exp)
            {
                Console.WriteLine(exp.ToString());
            }
        }

        /// <summary>
        /// Runs on the worker thread; the loop has no exit, so this method does not return.
        /// </summary>
        private void LoggerBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string strLogMsg = String.Empty;

            Thread.CurrentThread.Name = "Logger Layer";
            // Registers this thread with the heartbeat interface under the name "Logger Layer".
            this.m_intfModuleLoader.GetHeartBeatInterface().RegisterThread(new ThreadMonitor("Logger Layer", Thread.CurrentThread));

            while (true)
            {
                try
                {
                    // Polls with a timeout of 100; a null message or null body is skipped and the
                    // loop polls again.
                    Disp_QueueMessage objDisp_QueueMessage = _loggerReceiverWrapper.ReceieveMessage(100);
                    if (objDisp_QueueMessage == null)
                    {
                        continue;
                    }
                    if (objDisp_QueueMessage.QueueMessageFormat.Body == null)
                    {
                        continue;
                    }
                    // Prefixes the local time and two spaces; the body is cast to String, so a
                    // body of another type throws and is printed by the general catch.
                    strLogMsg = String.Format("{0}  {1}",System.DateTime.Now.ToLocalTime() , (String)objDisp_QueueMessage.QueueMessageFormat.Body);


                    // The log files receive the Crypto.Encrypt output, not the plain text.
                    strLogMsg = Crypto.Encrypt(strLogMsg, true);

                    // Maps INFO to Debug, NORMAL to Info, CRITICAL to Warn and ERROR to Error, and
                    // sends AUDIT to the audit logger at Debug; any other value is dropped without
                    // logging.
                    switch ((eLogMesssageType)objDisp_QueueMessage.QueueMessageFormat.AppSpecific)
                    {
                        case eLogMesssageType.LOGTYPE_INFO:
                            {
                                m_intflogger.Debug(strLogMsg);
                                break;
                            }
                        case eLogMesssageType.LOGTYPE_NORMAL:
                            {
                                m_intflogger.Info(strLogMsg);
                                break;
                            }
                        case eLogMesssageType.LOGTYPE_CRITICAL:
                            {
                                m_intflogger.Warn(strLogMsg);
                                break;
                            }
                        case eLogMesssageType.LOGTYPE_ERROR:
                            {
                                m_intflogger.Error(strLogMsg);
                                break;
                            }
                        case eLogMesssageType.LOGTYPE_AUDIT:
                            {
                                _auditlogger.Debug(strLogMsg);
                                break;
                            }

                    }

                }
                catch (MessageQueueException errMsgQ)
                {
                    // Receive timeouts happen during idle polling and are ignored; other queue
                    // errors are printed and the loop continues.
                    if (errMsgQ.MessageQueueErrorCode != MessageQueueErrorCode.IOTimeout)
                    {
                        Console.WriteLine(errMsgQ.ToString());
                    }
                }
                catch (System.Exception exp)
                {
                    Console.WriteLine(exp.ToString());
                }

            }

        }
        private void LoggerBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        private void LoggerBackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// Holds the log4net config file name that InitilaizeLoggerInterface combines with the assembly
    /// folder.
    /// </summary>
    public sealed class LoggerLayerConstantValue
    {
        public LoggerLayerConstantValue()
        {
        }

        /// <summary>
        /// Public, static and writable, so assigning it before initialization changes which file is
        /// loaded.
        /// </summary>
        public static string strLogName = "log4Net.config";

    } 

}
