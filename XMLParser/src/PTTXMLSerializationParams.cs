/*
 * Declares plain parameter holders for requests. Each class derives from CParams, which supplies
 * the event and transaction id, and adds only the fields its own request needs. None of these
 * classes carry XML attributes, and many add nothing beyond the base. Nothing here fills or checks
 * the fields, so unset strings stay null and unset ints stay 0.
 */
using System.Collections;
namespace XMLParser
{
    #region Parameters
    /// <summary>
    /// Both base fields start as string.Empty rather than null. Every derived params object
    /// therefore has a non-null event and transaction id until a caller overwrites them.
    /// </summary>
    public class CParams
    {
        public string m_strEvent = string.Empty;
        public string m_strTxnId = string.Empty;
    }
    #region Request Dispatcher Request Params
    /// <summary>
    ///  CInitReq
    /// </summary>
    public class CInitializationParams : CParams
    {
        public string m_strDeviceUA;
        public string m_strManufacturer;
        public string m_strModel;
        public string m_strBuildInfo;
        public string m_strUiVersion;
        public string m_strIEVersion;
        public string m_strUICultureCode;
        public string m_machineSerialNo;
        public string m_lcmsAuthKey;
    }
    /// <summary>
    /// Activation Key
    /// </summary>
    public class CActivationParams : CParams
    {
        public string m_strActivationKey;
    }
    public class CLoginParams : CParams
    {
    }

    public class CGetSubscriptionParams : CParams
    {
    }
    public class CGetSubscriptionDetailsParams : CParams
    {
    }
    public class CGetODLConfigParams : CParams
    {
    }
    /// <summary>
    /// m_nTermUriCount is a separate field, and nothing here ties it to the list's Count.
    /// m_arrayTerminatingMDN stays null until a caller assigns a list.
    /// </summary>
    public class CGetODLReqParams : CParams
    {
        public int m_nInterval = 0;
        public int m_nDuration = 0;
        public int m_nTermUriCount = 0;
        public System.Collections.Generic.List<string> m_arrayTerminatingMDN;
    }
    public class CGetEngCapabilitiesParams : CParams
    {
    }
    public class CGetCapabilitiesParams : CParams
    {
    }

    public class CGetMaxAdhocGrpSizeParams : CParams
    {
    }
    public class CWakeupTriggerParams : CParams
    {
    }

    /// <summary>
    /// One tone entry, pairing an integer id with a path and an integer Play value.
    /// </summary>
    public class CAudioTonesDetails
    {
        public int ToneID { get; set; }
        public string TonePath { get; set; }
        public int Play { get; set; }
    }
    /// <summary>
    /// ToneList has no initializer, so it is null until assigned.
    /// </summary>
    public class CAudioTonesReqParams : CParams
    {
        public System.Collections.Generic.List<CAudioTonesDetails> ToneList { get; set; }
    }
    /// <summary>
    /// Holds GUID, id and name strings for the speaker device and for the MIC device, all null
    /// until set.
    /// </summary>
    public class DeviceInfoParams : CParams
    {
        public string SpeakerDeviceGUID { get; set; }
        public string SpeakerDeviceID { get; set; }
        public string SpeakerDeviceName { get; set; }
        public string MICDeviceGUID { get; set; }
        public string MICDeviceID { get; set; }
        public string MICDeviceName { get; set; }
    }
    public class CLogLevelChangeParams : CParams
    {
        public string m_strLogLevel;

    }

    public class CGetContactDetailsParams : CParams
    {
    }
    public class CIPAInitParans : CParams
    {
    }

    public class CGetGroupInfoInitParams : CParams
    {
    }
    public class CGetGroupMemberInfoInitParams : CParams
    {
        public string m_strGroupID;
    }

    public class CTrackAppEventInitParams : CParams
    {
    }

    public class CLogoutParams : CParams
    {
    }
    public class CSelfPresenceChangeReqParams : CParams
    {
        public string m_strPresenceStatus;
    }
    public class CUninitializeReqParams : CParams
    {
    }

    public class CIPAReqParams : CParams
    {
        public string m_strMDN;
        public string m_strName;   
    }
    /// <summary>
    /// Make Call, Break Call, Call Acceptance
    /// </summary>
    public class CMakeCallParams : CParams
    {
        public string m_strMDN;
        public string m_strGroupID;
        public string m_strName;
        /// <summary>
        /// This is an untyped ArrayList, so readers must cast each item, unlike the
        /// List&lt;string&gt; in CGetODLReqParams.
        /// </summary>
        public ArrayList m_arrayTerminatingMDN;
        public string GroupDisplayName {get;set;}

        /// <summary>
        /// Sets GroupDisplayName to string.Empty so it is non-null by default, while the other
        /// fields stay null.
        /// </summary>
        public CMakeCallParams()
        {
            GroupDisplayName = string.Empty;
        }
        
    }

    public class CEndCallParams : CParams
    {
        public string m_strCallID;
    }
    /// <summary>
    /// m_nFullRecording is an int, so it defaults to 0 when not set.
    /// </summary>
    public class CRecordingParams : CParams
    {
        public int m_nFullRecording;
        public string m_strFullRecordingPath;
        public string m_strCallID;
        public string  m_strKey;
    }
   
    public class CAcquireFloorParams : CParams
    {
        public string m_strCallID;
  
    }

    public class CReleaseFloorParams : CParams
    {
        public string m_strCallID;
    }

    public class CSetClientCapabilitiesParams : CParams
    {
        public string m_strClientActiveFS;
    }
    public class CSetPartialServiceParams : CParams
    {
        public string m_strPartialService;
    }

    public class SubscriberConfigurationParams : CParams
    {
    }

    public class LCMSFeatureSetReqConfigParams : CParams
    {
    }
    #endregion
    #endregion
}
