using System;
using System.Collections;
using System.Collections.Generic;

namespace ModuleLoader
{
    /// <summary>
    /// Base of every body that travels on the module queues; the receiver casts it to the concrete
    /// message for the command in AppSpecific.
    /// </summary>
    [Serializable]
    public class CMessage
    {
    }

    /// <summary>
    /// Body posted to the engine queue by the UI, the TCP layer (m_strMessage holds the server XML),
    /// the timer (m_nTask, subCommand) and the HTTP client (_httpResponse).
    /// </summary>
    [Serializable]
    public class CEngineLayerMessage : CMessage
    {
        public Command m_nTask;
        public Command subCommand;
        public string m_strMessage;
        public string m_strMDN;
        public string m_strName;
        public string m_strGroupID;
        public string m_strGroupName;
        public string m_strSessionID;
        public ArrayList m_arrayTerminatingMDNS;
        public ArrayList m_arrayTerminatingName;
        public int RecordingType;
        public string TrnID;
        public CHTTPClientMessage _httpResponse;
    }

    /// <summary>
    /// Scan-list request from the monitored-group view to the engine.
    /// </summary>
    [Serializable]
    public class CEngineLayerTGSMessage : CEngineLayerMessage
    {
        public int PositionIndex;
        public int Priority;
        public TGScRemoveType RemoveType;
        public TgscList TGScList;
        public long m_nTransactionID;
    }

    /// <summary>
    /// A frame the engine hands to the TCP layer: the bytes to write and the transaction they
    /// belong to.
    /// </summary>
    [Serializable]
    public class CTransportlayerMessage : CMessage
    {
        public byte[] m_byteTransportContent;
        public long m_nTransactionID;
        public Command m_nTask;
    }

    /// <summary>
    /// Cell-location request (cell, area and network codes) and its answer (latitude, longitude).
    /// </summary>
    [Serializable]
    public class CHTTPClientMessage : CMessage
    {
        public string _mdn;
        public int _lac;
        public int _cellId;
        public int _mcc;
        public int _mnc;
        public DateTime _ts;
        public string _presence;
        public string _lattitude;
        public string _longitude;
    }

    /// <summary>
    /// Audit row posted to the DB queue.
    /// </summary>
    [Serializable]
    public class CAuditDBMessage : CMessage
    {
        public int m_nDispatcherID;
        public DateTime m_byteTimeStamp;
        public long m_nTransactionKey;
        public string m_strStatus;
        public string m_strMessage;
        public string m_strActionStatus;
        public string m_strWindowsUserName;
    }

    [Serializable]
    public class AudioToneDetails
    {
        public ToneType ToneID { get; set; }
        public string TonePath { get; set; }
        public PlayState Play { get; set; }
    }

    [Serializable]
    public class SetAudioTonesEngineLayerRequest : CEngineLayerMessage
    {
        public List<AudioToneDetails> Tones { get; set; }
    }

    [Serializable]
    public class DeviceEngineLayerRequest : CEngineLayerMessage
    {
        public string MICDeviceName { get; set; }
        public string MICDeviceGUID { get; set; }
        public string MICDeviceID { get; set; }
        public string SpeakerDeviceName { get; set; }
        public string SpeakerDeviceGUID { get; set; }
        public string SpeakerDeviceID { get; set; }
    }

    /// <summary>
    /// Sent as AppSpecific on the DB queue; the DB layer handles only messages carrying it (DBLayerDLL posts
    /// its own audits with 0).
    /// </summary>
    public enum eAppSpecificID
    {
        eDBLayer = 0
    }
}
