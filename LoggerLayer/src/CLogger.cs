/*
 * Drains log text from the audit-logger dispatcher queue on a background worker, stamps each
 * message with the local time, encrypts it, and writes it through log4net at the level given by
 * the message's AppSpecific value. GetLogger hands out one shared instance whose private
 * constructor already opens the queue wrapper. InitilaizeLoggerInterface must run before any
 * message is written, because it configures log4net and then starts the worker loop.
 * UninitializeLoggerInterface asks the loop to stop and releases the queue wrapper that the loop
 * reads from.
 */
using System;
using System.Threading;

using log4net;

using Dispatcher_Queue;
using DispatcherShared;
using Timer = System.Threading.Timer;



namespace LoggerLayer
{
    /// <summary>
    /// This class that server the purpose of getting the LoggerInformation onto a messageQueue
    /// and toalso log the information onto a file.
    /// </summary>
    public class CLogger : ILoggerLayerInterface
    {
        #region Class Members

        /// <summary>
        /// Stays null until InitilaizeLoggerInterface configures log4net, and the worker loop
        /// writes every message through it.
        /// </summary>
        private ILog m_intflogger;
        private System.ComponentModel.BackgroundWorker m_LoggerBackGroundWorker;
        /// <summary>
        /// Created in the constructor, read by the worker loop, and uninitialized in
        /// UninitializeLoggerInterface.
        /// </summary>
        private Disp_QueueWrapper _loggerReceiverWrapper;

        /// <summary>
        /// Holds the single instance that GetLogger creates on first use.
        /// </summary>
        private static CLogger m_zLogger = null;
        #endregion Class Members

        #region Constructor

        private CLogger()
        {
            m_intflogger = null;

            m_LoggerBackGroundWorker = null;
            
            // Opening the wrapper here means the queue connection exists as soon as GetLogger is
            // first called, before initialization.
            _loggerReceiverWrapper =
            new Disp_QueueWrapper(
                    new Disp_QueueInitializationMessageFormat(true, QueueType.AUDITLOGGER_DISPATCHER_QUEUE), false);
        }
        #endregion Constructor
        

        private static void OnHeartBeat_Elapsed(object source,
                System.Timers.ElapsedEventArgs e)
        {
        }


        /// <summary>
        /// Returns a instance of ILoggerLayerInterface with the impl being CLogger
        /// </summary>
        /// <returns></returns>
        public static ILoggerLayerInterface GetLogger()
        {
            // Creates the instance lazily on the first call; every later call returns that same
            // object.
            if (m_zLogger == null)
            {
                m_zLogger = new CLogger();
            }
            return m_zLogger;
        }

        #region ILoggerLayerInterface Members

        /// <summary>
        /// Returns 1 when the worker has been started and 0 if any step throws, after printing the
        /// exception to the console.
        /// </summary>
        public int InitilaizeLoggerInterface()
        {
            int iRetValue = 0;
            try
            {
                m_LoggerBackGroundWorker = new System.ComponentModel.BackgroundWorker();
                m_LoggerBackGroundWorker.WorkerReportsProgress = true;
                m_LoggerBackGroundWorker.WorkerSupportsCancellation = true;

                m_LoggerBackGroundWorker.DoWork +=
                new System.ComponentModel.DoWorkEventHandler(LoggerBackGroundWorker_DoWork);

                m_LoggerBackGroundWorker.ProgressChanged +=
                new System.ComponentModel.ProgressChangedEventHandler(LoggerBackGroundWorker_ProgressChanged);

                m_LoggerBackGroundWorker.RunWorkerCompleted +=
                new System.ComponentModel.RunWorkerCompletedEventHandler(LoggerBackGroundWorker_RunWorkerCompleted);

                // The log4net configuration file is named by strLogName and sits in the directory
                // of the executing assembly.
                string logFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), LoggerLayerConstantValue.strLogName);
                System.IO.FileInfo loggerInfoFile = new System.IO.FileInfo(logFile);
                // Set before configuration so that the XML configuration can refer to the
                // LogFolder property when it is read.
                log4net.GlobalContext.Properties["LogFolder"] = "AppLauncher";
                // ConfigureAndWatch also reapplies the configuration whenever that file changes.
                log4net.Config.XmlConfigurator.ConfigureAndWatch(loggerInfoFile);
                m_intflogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

                // Started last so that m_intflogger is already assigned when the loop writes its
                // first message.
                m_LoggerBackGroundWorker.RunWorkerAsync();

                iRetValue = 1;
            }
            catch (System.Exception exp)
            {
                iRetValue = 0;
                System.Console.WriteLine(exp.ToString());
            }

            return iRetValue;
        }

        /// <summary>
        /// Swallows every exception and always returns 0, so callers cannot tell whether shutdown
        /// succeeded.
        /// </summary>
        public int UninitializeLoggerInterface()
        {
            try
            {
                // CancelAsync only sets CancellationPending, so the loop stops after its current
                // receive returns, which takes at most the 100 timeout.
                m_LoggerBackGroundWorker.CancelAsync();
                m_LoggerBackGroundWorker.Dispose();
                _loggerReceiverWrapper.Uninitialize(true);
            }
            catch
            {
            }

            return 0;
        }
        #endregion

        private void LoggerBackGroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string strLogMessage = string.Empty;
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            // If the sender is not a BackgroundWorker, cancellation can never be observed and the
            // loop runs without end.
            while (worker == null || !worker.CancellationPending)
            {
                try
                {
                    //Read the queueMessage off the dispatcherQueue
                    Disp_QueueMessage queueMessage = _loggerReceiverWrapper.ReceieveMessage(100);
                    // A null result means nothing arrived within the timeout, and the loop polls
                    // again.
                    if (queueMessage == null) continue;

                    if (queueMessage.QueueMessageFormat == null ||
                        queueMessage.QueueMessageFormat.Body == null) continue;


                    // For example, a body of "Started" becomes the local time, two spaces, then
                    // "Started", and that whole string is encrypted. A body that is not a string
                    // fails this cast and is handled by the catch below.
                    strLogMessage = string.Format("{0}  {1}",
                        DateTime.Now.ToLocalTime(), (string)queueMessage.QueueMessageFormat.Body);
                    
                    // Encrypt the message
                    strLogMessage = Crypto.Encrypt(strLogMessage, true);

                    //Depending on the AppSpecific flag set, the logger need to log the information.
                    if (queueMessage.QueueMessageFormat.AppSpecific.Value == (int)LogType.LT_DEBUG)
                    {
                        m_intflogger.Debug(strLogMessage);
                    }
                    else if (queueMessage.QueueMessageFormat.AppSpecific.Value == (int)LogType.LT_INFORMATION)
                    {
                        m_intflogger.Info(strLogMessage);
                    }
                    else if (queueMessage.QueueMessageFormat.AppSpecific.Value == (int)LogType.LT_ERROR)
                    {
                        m_intflogger.Error(strLogMessage);
                    }
                    else if (queueMessage.QueueMessageFormat.AppSpecific.Value == (int)LogType.LT_WARNING)
                    {
                        // Last recognised level; a message whose AppSpecific value matches none of
                        // the four LogType values is not written at all.
                        m_intflogger.Warn(strLogMessage);
                    }
                }
                catch(Exception exp)
                {
                    // Errors are printed per message and the loop continues, so one failing
                    // message does not stop the worker.
                    System.Console.WriteLine(exp.ToString());
                }
            }
        }

        private void LoggerBackGroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        private void LoggerBackGroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }
    }
}
