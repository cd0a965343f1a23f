/*
 * Holds the per-request record that handlers keep in their transaction maps: a command, IDs, call,
 * recording and group details, and an optional timer. TaskTimer is a System.Timers.Timer that also
 * carries a timer ID, transaction ID and command. TGSTransactionTask adds a TgscList and a remove
 * type.
 */
using ModuleLoader;
using System;
using System.Collections;
using System.Timers;
using XMLParser;

namespace EngineLayerDLL
{
    public class TaskTimer : Timer
    {
        public string m_nTimerID;
        public string m_nTransactionID;
        public Command m_nTask;
    }

    public class CTransactionTask
    {
        public string TrackAppEventType { get; set; }

        public string LogUploadFile { get; set; }
        
        public Command m_nTransactionTask;
        public string m_strTransactionID;
        public TaskTimer m_trTimerTask;
        public string m_strMDN;
        public string m_strName;
        public DateTime m_dtCallTimeStamp;
        public DateTime m_dtRecordingStartTimeStamp; 
        public string m_strCallID;
        public string m_strSessionID;
        public Boolean m_bIsAdhoc;
        public Boolean m_bIsIncoming;
        public string m_strRecordingKey;
        public string m_strCallStatus;
        public Boolean m_bOriginatorDisconnect;
        public ArrayList m_strArrayMDN;
        public ArrayList m_strArrayName;
        public string m_strGroupID;
        public string m_strGroupName;
        public ODLReqParams _odLocReqParams;
        public CallTypes CallType;

        /// <summary>
        /// Only the three flags and the command are set; strings, lists and the timer stay null,
        /// and the DateTime fields hold DateTime.MinValue until a handler fills them.
        /// </summary>
        public CTransactionTask()
        {
            m_bIsAdhoc = false;
            m_bIsIncoming = false;
            m_bOriginatorDisconnect = false;
            m_nTransactionTask = Command.ECMD_INVALID;
        }
    }
    public class TGSTransactionTask : CTransactionTask
    {
        public TgscList TGScList { get; set; }

        public TGScRemoveType RemoveType { get; set; }

        /// <summary>
        /// Creates the list so TGScList is not null right after construction.
        /// </summary>
        public TGSTransactionTask()
        {
            TGScList = new TgscList();
        }



    }
    
}
