using System;


namespace ModuleLoader
{
    /// <summary>
    /// Values are implicit from 0 in declaration order, so inserting or reordering members changes
    /// the number of every later one.
    /// </summary>
    public enum eModuleID
    {
        DBMODULE,
        ENGINEMODULE,
        HEARTBEATMODULE,
        LOGGERMODULE,
        TCPSENDER,
        TCPRECEIVER,
        UIMODULE,
        TIMERMODULE,
        HTTPCLIENT
    }

    public enum eHeartBeatMessage
    {
        HEALTHPING,
        HEALTHCHECK,
        HEALTHREGISTER,
        HEALTHUNREGISTER
    }

    public enum eLogMesssageType
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        AUDIT

    }

    public enum eDBMessageType
    {
        ASYNC,
        SYNC

    }

    public enum eTransportLayerMessageType
    {        
        UIREQUEST,
        CDENOTIFICATION
    }

    public enum QueryType
    {
        FETCH,
        UPDATE
    }

    public enum QueryID
    {
        CreateDispatcherID,
        UpdateDispatcherID,
        GetDispatcherID,
        GetDispatcherInfo,
        CreateCallInfo,
        AUDIT,
        CreateWindowsUserDetails,
        UpdateWindowsUserDetails,
        GetWindowsUserDetails,
        InsertLastMapMembers,
        DeleteLastMapMembers,
        UpdateMapInfo,
        GetMapColorSettings,
        InsertMapColorSettings,
        UpdateMapColorSettings,
        DeleteMapColorSettings,
        CheckMapColorValueExists
    }

    /// <summary>
    /// Members are numbered implicitly from 0, and the trailing comments mark that count
    /// (CONTACTDETAILS is 10, ActiveFeatureSet_Resp 108); add new events only at the end or every
    /// later number shifts.
    /// </summary>
    public enum UINotificationEvent
    {
        CONNECTIONTOSERVER,
        INITIALIZATIONEVENT,
        SUBSCRIPTIONEVENT,
        ACTIVATIONEVENT,
        LOGINEVENT,
        ENGCAPABILITIESEVENT,
        CAPABILITIESEVENT,
        FEATURESETEVENT,
        SUBSCRIBERDETAILSEVENT,
        TRANSPORTEVENT,
        CONTACTDETAILS,   //10
        GROUPDETAILS,
        GROUPMEMBERDETAILS,
        TRACKAPPEVENT,
        PRESENCELOCATIONNOTIFICATION,
        IPA,
        OUTGOINGIPA,
        SELFPRESENCE,
        SYNCHINGNOTIFICATION,
        REGNOTIFICATION,
        /// <summary>
        /// 20 by position; the marker comments are checkpoints for counting, not assigned values.
        /// </summary>
        LOGOUTEVENT,    //20
        UNINITAILIZE,
        ONGOINGCALL,
        INCOMINGCALL,
        RECORDINGEVENT,
        RECORDINGCOMPLETEDEVENT,
        RECONNECTINGCALL,
        FLOORCHANGE,
        TALKERINFO,
        ONETOONEMISSEDCALL,
        MONITOREDGROUPMISSEDCALL,   //30
        NONMONITOREDGROUPMISSEDCALL,
        MONITOREDGROUPENDCALL,
        NONMONITOREDGROUPENDCALL,
        MISSEDCALLEND,
        CALLENDED,
        CALLALERTEXPIRED,
        GPSEXPIRED,
        MAPSERVICECHECK,
        SUBSCRIBERCONFIGURATION,
        CONTACTMODIFIED,    //40
        GROUPMODIFIED,
        MONITOREDGROUPMODIFIED,
        MONTIOREDGROUPDELETED,
        NETWORKDOWN,
        NETWORKUP,
        NETWORKRESET,
        TRANSPORTINPROGRESS,
        TRANSPORTSUCCESS,
        TRANSPORTLOGIN,
        TRANSPORTERROR,   //50
        NETWORKTIMEREXPIRY,
        TRANSPORTDOWNEXPIRY,
        LOGINNETWORKDOWN,
        LOGINNETWORKUP,
        PARTIALSERVICEDOWN,
        DELETECONTACTEXPIRY,
        COMMANDEXPIRY,
        DISPATCHERRENAMED,
        GROUPMEMBERMODIFIED,
        GROUPRENAMED,  //60
        GROUPRENAMEDFORMAP,
        DISPATCHERMDNCHANGED,
        LOCALGROUPMEMBERDELETED,
        LOCALGROUPMEMBERMODIFIED,
        RECORDEDFILEEXPORTCOMPLETEDEVENT,
        ODLCONFIGRESP,
        ODLRESP,
        ODLNTFY,
        ODLEXPIRY,
        TGSCCONFIG,//70
        TGSCMODE,
        TGSCLISTCOUNT,
        TGSCLISTGROUPCOUNT,
        TGSCLISTDETAILS,
        ALLTGSCLISTSDETAILS,
        ACTIVETGSCLIST,
        CREATETGSCLIST,
        DELETETGSCLIST,
        UPDATETGSCLIST,
        ADDGROUPTOTGSCLIST,//80
        UPDATEGROUPINTGSCLIST,
        REMOVEGROUPFROMTGSCLIST,
        SETTGSCMODE,
        MCA,
        BROADCASTDELIVERYREPORTNOTIFY,
        /// <summary>
        /// From here the markers step by irregular amounts, so they are spot checks and must match
        /// their position count.
        /// </summary>
        REFRESHALERTGRID, //86
        AUTOREFRESHCALLLOGS,
        AUTOREFRESHALERTLOGS,
        UPDATECALLDURATION, //89
        AUTOREFRESHAUDITLOGS,
        CONTACTDELETED,
        GROUPDELETED,
        ADHOCCONTACTDELETED,
        BROADCASTGROUPDELETED,//94
        ALERTREMINDER,
        LOG_UPLOAD_SERVER_REQ,
        LOG_UPLOAD_RESP,
        LOG_UPLOAD_NTFY,
        TSTMSG_BCGRP_DEL,//99
        TSTMSG_PREARRABGEDGRP_DEL,
        TSTMSG_CONTACT_DEL,
        Refresh_CallRecordings_DGV,//102
        GETPARTICIPANTONCALL,
        PARTICIPANTONCALLNTFY,
        PARTICIPANTUPDATENTFY,
        GETMULDISPCONFIG,
        LCMS_Ntfy,//107
        ActiveFeatureSet_Resp //108
    }
    public enum PlayState
    {
        No,
        Yes
    }
    /// <summary>
    /// Serializable so values can be persisted or passed across boundaries; renaming or reordering
    /// members can break stored data.
    /// </summary>
    [Serializable]
    public enum TGScRemoveType
    {
        DeleteByServer,
        DeleteDueToPriorityChange,
        DeleteFromMonitorList
    }
    public enum ParticipantListReqStatus
    {
        Success,
        Failure,
        Timeout,
        Trying,
        None
    }
    public enum ParticipantListReqUpdateType
    {
        REQUEST_TIME,
        REQUEST_STATUS,
        REQUEST_DATA
    }

    public enum TGSGroupActions
    {
        AddToScanList,
        RemoveFromScanList,
        ChangePriority,
    }
    /// <summary>
    /// Explicit values: NONE is 99 so it cannot be confused with a real state if more states are
    /// added after ONLINE.
    /// </summary>
    public enum PresenceStatusStatus
    {
        OFFLINE = 0,
        DND = 1,
        ONLINE = 2,
        NONE = 99
    }

    /// <summary>
    /// Starts at 1, so a default or zero ToneType matches no member; NONE is 11, not 0.
    /// </summary>
    public enum ToneType
    {
        RecvIPA=1,
        RecvMissedCallAlert,
        FloorAcquire,
        FloorRelease,
        FloorBusy,
        IncomingCall,
        Attention,
        ActivationSuccess,
        ERROR,
        CallSuspended,
        NONE,
    }
    public enum enumLocalGroupModes
    {
        None,
        CreateLocalGroup,
        AddmemberToLocalGroup
    }

    public enum enumLocalGrpErrorCodes
    {
        No_Error,
        No_Contacts_Selected,
        Select_MoreThan_One_Member,
        Max_LocalGrps_Reached,
        Su_Contacts_Only,
        Su_Contacts_Mixed,
        Exceeded_Max_Count,
        No_LocalGroups_Found
    }
    public enum TGSCModeChangeState
    {
        Idle,
        Inprogress
    }
}
