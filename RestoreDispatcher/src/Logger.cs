/*
 * Writes timestamped log lines through log4net, configured from a file beside the running
 * assembly; each message is prefixed with the local time, passed through Crypto.Encrypt, then sent
 * to the logger level matching its message type.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using DispatcherShared;

namespace RestoreDispatcher
{
    // This class will used to write log messages.
    public class Logger
    {
        public static string strLogName = "RestoreAppLog.config";
        private log4net.ILog m_intflogger;
        public Logger()
        {
            string strPrjDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string strFilePath = strPrjDir + "\\" + strLogName;
            FileInfo configfile = new FileInfo(strFilePath);
            // ConfigureAndWatch re-reads the config file whenever it changes, so logging settings
            // take effect without restarting the application.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(configfile);
            m_intflogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }
        public void WriteLog(eLogMesssageType logMesssageType, string strMsgtoLog)
        {
            strMsgtoLog = (string.Format("{0}  {1}", System.DateTime.Now.ToLocalTime(), strMsgtoLog));
            // The timestamp is added before this call, so it ends up inside the encoded text.
            strMsgtoLog = Crypto.Encrypt(strMsgtoLog, true);
            // Any message type other than these four writes nothing.
            if (logMesssageType == eLogMesssageType.DEBUG)
            {
                m_intflogger.Debug(strMsgtoLog);
            }
            else if (logMesssageType == eLogMesssageType.INFO)
            {
                m_intflogger.Info(strMsgtoLog);
            }
            else if (logMesssageType == eLogMesssageType.ERROR)
            {
                m_intflogger.Error(strMsgtoLog);
            }
            else if (logMesssageType == eLogMesssageType.WARN)
            {
                m_intflogger.Warn(strMsgtoLog);
            }
        }
    }
}
