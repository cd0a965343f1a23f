using System;
using System.Reflection;
using System.IO;
using log4net.Config;

namespace ArchivalViewer
{   
    /// <summary>
    /// Process-wide logger. It is configured once from a file beside this assembly.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// The Config file name for the log4net
        /// </summary>
        public static string strLogName = "ArchivalViewerLog4Net.config";        

        /// <summary>
        /// private ILog variable for the log4net implementation inturn the instance
        /// of the log4net it self. 
        /// </summary>
        private log4net.ILog m_intflogger;


        /// <summary>
        /// Private constructor used for storing the instances
        /// </summary>
        private Logger()
        {
            string strDllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string strCifgFilePath = Path.Combine(strDllPath, strLogName);
            FileInfo fiLogNamn = new FileInfo(strCifgFilePath);
            // The configuration is watched, so edits to the file take effect without a restart. A
            // missing file at start does not throw here.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(fiLogNamn); 
            m_intflogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// To guarentee the singleton accessing.
        /// </summary>
        private static Logger logger = null;
        private static readonly object syncRoot = new Object();

        /// <summary>
        /// Returns the instance of the Log clas implemented as a singleton.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                // The lock is taken on every read so that two threads can never both build the
                // logger and configure log4net twice.
                lock (syncRoot)
                {
                    if (logger == null)
                        logger = new Logger();
                }

                return logger;
            }
        }

        /// <summary>
        /// Write logs for the diffrent levels
        /// </summary>
        public void WriteLog(eLogMesssageType logMesssageType , string strMsgtoLog )
        {
            // DateTime.Now is already local, so ToLocalTime leaves it unchanged. The timestamp is
            // added before encryption and ends up inside the encrypted text.
            strMsgtoLog = string.Format("{0}  {1}", DateTime.Now.ToLocalTime(), strMsgtoLog);
            strMsgtoLog = DispatcherShared.Crypto.Encrypt(strMsgtoLog, true);
            // A value not listed below is dropped without being logged.
            switch (logMesssageType)
            {
                case eLogMesssageType.DEBUG:
                    {
                        m_intflogger.Debug(strMsgtoLog);
                        break;
                    }
                case eLogMesssageType.INFO:
                    {
                        m_intflogger.Info(strMsgtoLog);
                        break;
                    }
                case eLogMesssageType.ERROR:
                    {
                        m_intflogger.Error(strMsgtoLog);
                        break;
                    }
                case eLogMesssageType.WARN:
                    {
                        m_intflogger.Warn(strMsgtoLog);
                        break;
                    }

            }



        }
    }
}
