/*
 * Plain data holders with public fields and almost no behaviour. CLocateMembers and CLocateGroups
 * bundle lists that the constructors create empty. CUIEvent carries request, call, presence and
 * contact/group-change data in one object, with most fields left at their defaults until a caller
 * sets them. ResponseCode maps status names to string codes, and ExportRecordParams describes one
 * record to export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace ArchivalViewer
{
    /// <summary>
    /// Nothing here keeps MEMBERS and NAME the same length or aligned, so any pairing by index is
    /// up to the callers that fill them.
    /// </summary>
    public class CLocateMembers
    {
        public ArrayList MEMBERS;
        public ArrayList NAME;
        /// <summary>
        /// With Dictionary, Add throws on a duplicate MDN key, while assigning through the indexer
        /// overwrites the earlier name.
        /// </summary>
        public Dictionary<string, string> m_dictMdnToName;
        public CLocateMembers()
        {
            MEMBERS = new ArrayList();
            NAME = new ArrayList();
            m_dictMdnToName = new Dictionary<string, string>();
        }
    }
    public class CLocateGroups
    {
        public ArrayList GROUPID;
        public ArrayList GROUPNAME;
        public ArrayList GROUPMEMBERS;
        /// <summary>
        /// The constructor does not set this, so it starts at 0.
        /// </summary>
        public int m_nRowIndex;
        public CLocateGroups()
        {
            GROUPID = new ArrayList();
            GROUPNAME = new ArrayList();
            GROUPMEMBERS = new ArrayList();
        }
    }
    /// <summary>
    /// The empty constructor leaves all three strings null until a caller assigns them.
    /// </summary>
    public class CExportParams
    {

        public string m_strFormat;
        public string m_strSelectedTabName;
        public string m_strFileName;

        public CExportParams()
        {
        }

    }
    public class CUIEvent
    {

        public string m_strCode;
        // for request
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
        public string m_strGroupStatus;

        // for call
        public bool m_bIsIncoming;//to differentiate between incoming and outgoing alert
        public bool m_IsCallNotificationInserted;
        
        public long CallingTransactionID { get; set; }
        public string DeliveryReport { get; set; }

        public string m_strCallID;
        public string m_strSessionID;

        public string m_strCallStatus;
        public string m_strFloorStatus;
        public string m_strTalkerInfo;
        public string m_strCallErroDescription;

        public string m_strJSONString;

        public bool m_bPrersenceUpdated;

        public int m_nPositionIndex;
        public double CallDuration { get; set; }
        public long CallIndex { get; set; }

        public DateTime m_dtCallTimeStamp;
        public int AlertsReminderCount { get; set; }
        
        /// <summary>
        /// The constructor does not create these two lists, so they stay null until assigned and
        /// must be created before anything is added.
        /// </summary>
        public ArrayList m_tMonitercallAlertExpired;
        public ArrayList m_tNonMonitercallAlertExpired;
        


        public int Duration { get; set; }
        public bool m_bHasServerEndedCall;

        // for Contact/Group/ServiceStatus Retrival
        public string m_strJSONAddedContacts;
        public string m_strJSONModifiedContacts;
        public string m_strJSONDeletedContacts;

        public string m_strJSONAddedGroupInfo;
        public string m_strJSONModifiedGroupInfo;
        public string m_strJSONDeletedGroupInfo;


        /// <summary>
        /// These four assignments match the language defaults. Other fields keep theirs: strings
        /// null, numbers 0, m_dtCallTimeStamp DateTime.MinValue, and the lists null.
        /// </summary>
        public CUIEvent()
        {
            m_bPrersenceUpdated = false;
            m_IsCallNotificationInserted = false;
            m_nPositionIndex = 0;
            m_bHasServerEndedCall = false;
        }

        public int Priority { get; set; }
        /// <summary>
        /// Not set by the constructor, so it defaults to false.
        /// </summary>
        public bool canContinueOnTimeOut;
        
        public int m_nRequestID;
        public int m_nInterval;

        public CallTypes callType;
        public string m_sFileName;
        public string TrnID;
    }



    /// <summary>
    /// Codes are strings, so they match only by exact text: "200" equals strSuccess but "0200" does
    /// not. The class is sealed and holds only constants, so it is used without an instance.
    /// </summary>
    [Serializable()]
    public sealed class ResponseCode
    {
        public const string strTrying = "100";

        public const string strRinging = "180";
        public const string strSuccess = "200";

        public const string strFetchingDone = "201";

        public const string strInProgress = "202";
        public const string strBadRequest = "400";

        public const string strAllNonFleetMembers = "403";

        public const string strNotFound = "404";

        public const string strTimeOut = "408";

        public const string strPreConditionFailed = "412";
        public const string strIntervalNotAccepted = "423";

        public const string strBusy = "480";

        public const string strServerError = "500";

        public const string strServerInternalError = "503";

        public const string strFeatureNotSupported = "699";

        public const string strCallDisconnected = "700";

        /// <summary>
        /// The scan-list codes form the consecutive range 1116 to 1122.
        /// </summary>
        public const string strScanListLimitReached = "1116";
        public const string strMaxScanListsExceeded = "1117";
        public const string strScanListInvalidID = "1118";
        public const string strScanListInvalidPriority = "1119";
        public const string strScanListEditNotAllowed = "1120";
        public const string strScanListGroupInvalidId = "1121";
        public const string strScanListAlreadyInList = "1122";

        public const string strInsufficentDiskSpace = "112";

    }

    /// <summary>
    /// Times and indexes are kept as text here and are not parsed or checked by this class.
    /// </summary>
    public class ExportRecordParams
    {
        public string CallIndex;
        public bool CallDirection;
        public string StartTime;
        public string Name;

        public string FolderPath;
        public string FilePrefix;
        public int ExportType;
    }

}
