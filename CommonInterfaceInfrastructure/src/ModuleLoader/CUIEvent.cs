using System;
using System.Collections;
using System.Collections.Generic;

namespace ModuleLoader
{
    /// <summary>
    /// One event passed to the UI; only the fields for its kind (m_nEvent) are filled.
    /// </summary>
    [Serializable]
    public class CUIEvent
    {
        /// <summary>
        /// The class is [Serializable], so every field type must be serializable too; one field of
        /// a type without the attribute makes serializing the whole event fail.
        /// </summary>
        public UINotificationEvent m_nEvent;
        public string m_strCode;
        public string m_strStatusString;
        public string m_strCapabilites;
        public string m_strEngCapabilites;
        public string m_strDispatcherName;
        public string m_strDispatcherMDN;
        public string m_strContactName;
        public string m_strContactMDN;
        public string m_strPresenceStatus;
        public string m_strGroupID;
        public string m_strGroupName;
        public string m_strGroupType;
        public bool m_bIsIncoming;
        public bool m_IsCallNotificationInserted;
        public string DeliveryReport;
        public string m_strCallID;
        public string m_strSessionID;
        public string m_strCallStatus;
        public string m_strFloorStatus;
        public string m_strTalkerInfo;
        public string m_strCallErroDescription;
        public string m_strJSONString;
        public bool m_bPrersenceUpdated;
        public int m_nPositionIndex;
        public double CallDuration;
        public long CallIndex;
        public DateTime m_dtCallTimeStamp;
        /// <summary>
        /// The DataTable serializes with the event; the ArrayList below serializes only if every
        /// item it holds is serializable.
        /// </summary>
        public System.Data.DataTable m_dtIncomingIPA;
        public int AlertsReminderCount;
        public ArrayList m_tMonitercallAlertExpired;
        public string m_strJSONAddedContacts;
        public string m_strJSONModifiedContacts;
        public string m_strJSONDeletedContacts;
        public string m_strJSONAddedGroupInfo;
        public string m_strJSONModifiedGroupInfo;
        public string m_strJSONDeletedGroupInfo;
        public string GroupMemberJason;
        /// <summary>
        /// Reference fields that this event kind does not fill stay null, so readers check before
        /// using them.
        /// </summary>
        public List<CDBContactMessage> modifiedList;
        public List<string> ParticipantList;
        public bool HasDispJoined;
        public int Priority;
        public bool canContinueOnTimeOut;
        public Command commandExpired;
        public int m_nInterval;
        public int m_nMinInterval;
        public int m_nMaxInterval;
        public int m_nMinDuration;
        public int m_nMaxDuration;
        public int m_nGaurdTimer;
        public int m_nMaxContiniousMemberCount;
        public int m_nMaxOnetimeMemberCount;
        public int m_nMaxMemberCount;
        public ToneType m_nToneType;
        public CallTypes callType;
        public string m_sDescription;
        public string m_sFileName;
        public string TrnID;
        public LCMSParams LcmsParams;
        public ActiveFestureSets ActiveFeatureSets;
    }

    /// <summary>
    /// Scan-list (TGSc) answers for the UI.
    /// </summary>
    [Serializable]
    public class TGSEvent : CUIEvent
    {
        /// <summary>
        /// Carries every CUIEvent field as well, so a receiver holding it as a CUIEvent still reads
        /// the common fields.
        /// </summary>
        public int TGscMode;
        public int TGScListCount;
        public TgscList TGSCList;
        public TGScConfigParams TGScConfig;
    }

    /// <summary>
    /// Binary serialization stores auto-property backing fields under names drawn from the
    /// property, so renaming a property breaks reading data written before the rename.
    /// </summary>
    [Serializable]
    public class TGScConfigParams
    {
        public int DefaultGroupPriority { get; set; }
        public bool IsEditEnabled { get; set; }
        public int MaxGroups { get; set; }
        public int MaxPriority { get; set; }
        public int MaxScanLists { get; set; }
    }

    /// <summary>
    /// Life-cycle (upgrade, end of support) notification shown to the user.
    /// </summary>
    [Serializable]
    public class LCMSParams
    {
        public long TxnId { get; set; }
        public LCMSEventType EventType { get; set; }
        public string Message { get; set; }
        public string MoreInfoURL { get; set; }
        public bool IsReqToShwMsg { get; set; }
        public bool chkClientSelected { get; set; }
        public string wyuPath { get; set; }
    }

    /// <summary>
    /// Flags left unset arrive as false.
    /// </summary>
    [Serializable]
    public class ActiveFestureSets
    {
        public bool ISLcmsEnabled { get; set; }
        public bool ISRLSEnabled { get; set; }
    }
}
