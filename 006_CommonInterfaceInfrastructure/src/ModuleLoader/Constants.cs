namespace ModuleLoader
{

    using System.ComponentModel;

    /// <summary>
    /// Engine messages are in groups. A request (INITIALIZE) is followed by SENTSUCCESSFULLY,
    /// RESPONSE, INPROGRESS, NOTIFY, then SUCCESSFULL or FAILED. The values are numbered by
    /// position, so adding or reordering a member shifts every later value.
    /// </summary>
    public enum Command
    {
        /// <summary>
        /// Value 0, so a default Command means no task.
        /// </summary>
        NOTASK,
        //SDK initialization
        INITIALIZE,
        INITIALIZESENTSUCCESSFULLY,
        INITIALIZATIONRESPONSE,
        INITIALIZATIONINPROGRESS,
        INITIALIZATIONNOTIFY,
        INITIALIZATIONSUCCESSFULL,
        INITIALIZATIONFAILED,
        //Feature set
        GETENGINEFEATURESET,
        GETFEATURESETSENTSUCCESSFULLY,
        GETFEATURESETFAILED,
        FEATURESET,
        FAILEDFETCHFEATURESET,

        // Set feature set
        SETCLIENTFEATURESET,
        SETCLIENTFEATURESETSENTSUCCESSFULLY,
        SETCLIENTFEATURESETRESPONSE,
        SETCLIENTFEATURESETINPROGRESS,
        SETCLIENTFEATURESETNOTIFY,
        SETCLIENTFEATURESETSUCCESSFULL,
        SETCLIENTFEATURESETFAILED,

        // Get Subscription
        GETSUBSCRIPTIONSTATUS,
        GETSUBSCRIPTIONSTATUSSENTSUCCESSFULLY,
        GETSUBSCRIPTIONSTATUSFAILED,
        GETSUBSCRIPTIONSTATUSRESPONSE,
        SUBSCRIPTIONSTATUSNTFY,

        // Activation
        NOTACTIVATED,
        ACTIVATED,
        ACTIVATE,
        ACTIVATIONSENTSUCCESSFULLY,
        ACTIVATIONRESPONSE,
        ACTIVATIONINPROGRESS,
        ACTIVATIONNOTIFY,
        ACTIVATIONSUCCESSFULL,
        ACTIVATIONFAILED,

        // Login
        LOGIN,
        LOGINSENTSUCCESSFULLY,
        LOGINRESPONSE,
        LOGININPROGRESS,
        LOGINNOTIFY,
        LOGINSUCCESSFULL,
        LOGINFAILED,

        // Subscriber details
        GETSUBCRIBERDETAILS,
        GETSUBSCRIBERDETAILSSENTSUCCESSFULLY,
        GETSUBCRIBERDETAILSRESPONSE,
        FETCHEDSUBSCRIBERDETAILS,
        GETSUBSCRIBERDETAILSFAILED,


        //Engine Capabilities
        GETENGCAPABILITIES,
        GETENGCAPABILITIESSENTSUCCESSFULLY,
        GETENGCAPABILITIESRESPONSE,
        FETCHENGCAPABILITIES,
        GETENGCAPABILITIESFAILED,

        //Client Capabilities
        GETCAPABILITIES,
        GETCAPABILITIESRESPONSE,
        WAKEUPTRIGGER,
        WAKEUPTRIGGERENTSUCCESSFULLY,
        WAKEUPTRIGGERRESPONSE,
        SENDWAKEUPTRIGGER,
        WAKEUPTRIGGERFAILED,

        //Max adhoc group size
        GETMAXADHOCGROUPSIZE,
        GETMAXADHOCGROUPSIZESENTSUCCESSFULLY,
        GETMAXADHOCGROUPSIZERESPONSE,
        FETCHMAXADHOCGROUPSIZE,
        GETMAXADHOCGROUPSIZEFAILED,

        //Synce End
        SYNCEND,

        //Contacts
        GETCONTACTDETAILS,
        CONTACTDETAILSRESPONSE,
        CONTACTFETCHFAILED,

        //Group Details
        GETGROUPDETAILS,
        GETGROUPDETAILSRESPONSE,
        GROUPIDFETCHFAILED,
        GETGROUPMEMBERDETAILS,
        GETGROUPMEMBERDETAILSRESPONSE,
        GETGROUPMEMBERDETAILFAILED,

        //Track Application
        TRACKAPPEVENT,
        TRACKAPPSENTSUCCESSFULLY,
        TRACKAPPEVENTRESPONSE,
        TRACKAPPSUCCESSFULL,
        TRACKAPPFAILED,

        //Self Precense
        SELFPRESENCECHANGE,
        SELFPRESENCECHANGERESPONSE,
        SELFPRESENCENOTIFY,
        ASYNCPRESENCELOCATIONUPDATE,

        //Reg all 
        REGALLSUCCESS,
        REGALLFAILURE,

        //Logout
        LOGOUT,
        LOGOUTSENTSUCCESSFULLY,
        LOGOUTRESPONSE,
        LOGOUTINPROGRESS,
        LOGOUTNOTIFY,
        LOGOUTSUCCESSFULL,
        LOGOUTFAILED,

        //Uninitialize
        UNINITIALIZE,
        UNINITILIAZESENTSUCESSFULLY,
        UNINITILIAZERESPONSE,
        UNINITILIAZEINPROGRESS,
        UNINITILIAZENOTIFY,
        UNINITILIAZESUCCESSFULL,
        UNINITILIAZEFAILED,


        // IPA
        INCOMINGIPA,
        SENDIPA,
        IPASENTSUCESSFULLY,
        IPARESPONSE,
        IPASENDINGINPROGRESS,
        IPANOTIFY,
        IPASSUCCESSFULL,
        IPASENDFAILED,
        /// <summary>
        /// TIMER sits in the IPA group, so its position shifts the values of every call command
        /// after it.
        /// </summary>
        TIMER,

        // Call
        MAKEONETOONECALL,
        MAKEADHOCCALL,
        MAKEGROUPCALL,
        JOINGROUPCALL,
        MAKECALLRESPONSE,
        MAKECALLNOTIFY,
        ENDCALL,
        ENDCALLRESPONSE,
        STOPRECORD,
        STOPRECORDRESPONSE,
        RECORDCALL,
        RECORDCALLRESPONSE,
        RECORDCALLNOTIFY,
        CALLINFOCHANGENOTIFY,
        RECONNECTINGCALL,
        RELEASEFLOOR,
        RELEASEFLOORRESPONSE,
        ACQUIREFLOOR,
        ACQUIREFLOORRESPONSE,
        MISSEDCALLNOTIFY,
        AMSWERCALL,

        //Dispatcher alert
        RECEIVEDIPA,

        //CDE
        CDENOTIFICATION,

        //Lookup Contact
        CONTACTMODIFIED,
        GROUPMODIFIED,

        //Expiry
        CALLALERTEXPIRY,
        IPAEXPIRY,
        GPSEXPIRY,
        WAKEUPTRIGGEREXPIRY,
        MAPSERVICECHECK,
        NETWORKDOWNEXPIRY,
        TRANSPORTEXPIRY,

        //Setting Device Information
        SETDEVICEINFOREQ,
        SETDEVICEINFORESP,

        //Get Subscription Configuration
        GETSUBSCRIPTIONCONFIGURATION,
        GETSUBSCRIPTIONCONFIGURATIONSENTSUCCESSFULLY,
        GETSUBSCRIPTIONCONFIGURATIONRESPONSE,
        GETSUBSCRIPTIONCONFIGURATIONSUCCESSFUL,
        GETSUBSCRIPTIONCONFIGURATIONFAILED,
        GETSUBSCRIPTIONCONFIGURATIONNOTIFICATION,

        //Data Session notifications
        DATASESSIONOTIFY,

        //Incoming call
        INCOMINGCALLNOTIFY,
        GROUPINCOMINGCALL,

        //Set Partial Service
        SETPARTIALSERVICE,
        SETPARTIALSERVICENOTIFY,

        HTTPCLIENTRESPONSE,
        CONTACTDELETIONEXPIRY,
        DYNAMICLOGLEVELCHANGE,
        /// <summary>
        /// Generic expiry for command timers, checked through CanContinueOnTimeOut.
        /// </summary>
        COMMANDEXPIRY,
        NETWORKDOWN,
        TRANSPORTINPROGRESS,
        DEVICEPREFERENCECHANGE,

        //Change Dispatcher Preferences
        DISPATCHERNAMECHANGE,
        DIAPTCHERCHNAGEMDN,

        //Audio Tones
        SETAUDIOTONESREQ,
        SETAUDIOTONESRESP,
        PLAYAUDIOTONEREQ,

        //Export recorded call log
        EXPORTRECORDEDFILE,

        //ODL-Periodic
        ODLREQ,
        ODLRESP,
        ODLNTFY,
        ODLCONFIGREQ,
        ODLCONFIGRESP,
        ODLVALIDITYTIMEOUT,

        /// <summary>
        /// TGSc commands are in REQ, RESP, NTFY order; SET, CREATE, DELETE, UPDATE and ADD add a
        /// NTFY so other views can be told of changes.
        /// </summary>
        SOFTWARE_UPDATE_INFO_CHANGE,
        GET_TGSC_CONFIG_REQ,
        GET_TGSC_CONFIG_RESP,
        GET_TGSC_MODE_REQ,
        GET_TGSC_MODE_RESP,
        GET_NUM_OF_TGSC_LISTS_REQ,
        GET_NUM_OF_TGSC_LISTS_RESP,
        GET_NUM_OF_GROUPS_IN_TGSC_LISTS_REQ,
        GET_NUM_OF_GROUPS_IN_TGSC_LISTS_RESP,
        GET_TGSC_LIST_REQ,
        GET_TGSC_LIST_RESP,
        GET_ALL_TGSC_LIST_REQ,
        GET_ALL_TGSC_LIST_RESP,
        GET_ACTIVE_TGSC_LIST_REQ,
        GET_ACTIVE_TGSC_LIST_RESP,
        SET_TGSC_MODE_REQ,
        SET_TGSC_MODE_RESP,
        SET_TGSC_MODE_NTFY,
        SET_ACTIVE_TGSC_LIST_REQ,
        SET_ACTIVE_TGSC_LIST_RESP,
        SET_ACTIVE_TGSC_LIST_NTFY,
        CREATE_NEW_TGSC_LIST_REQ,
        CREATE_NEW_TGSC_LIST_RESP,
        CREATE_NEW_TGSC_LIST_NTFY,
        DELETE_TGSC_LIST_REQ,
        DELETE_TGSC_LIST_RESP,
        DELETE_TGSC_LIST_NTFY,
        UPDATE_TGSC_LIST_REQ,
        UPDATE_TGSC_LIST_RESP,
        UPDATE_TGSC_LIST_NTFY,
        ADD_GROUP_TO_TGSC_LIST_REQ,
        ADD_GROUP_TO_TGSC_LIST_RESP,
        ADD_GROUP_TO_TGSC_LIST_NTFY,
        UPDATE_GROUPS_IN_TGSC_LIST_REQ,
        UPDATE_GROUPS_IN_TGSC_LIST_RESP,
        UPDATE_GROUPS_IN_TGSC_LIST_NTFY,
        REMOVE_GROUPS_FROM_TGSC_LIST_REQ,
        REMOVE_GROUPS_FROM_TGSC_LIST_RESP,
        REMOVE_GROUPS_FROM_TGSC_LIST_NTFY,
        MAKEBROADCASTCALL,
        BROACAST_DELIVERY_REPORT,

        ALERTREMINDEREXPIRY,

        LOG_UPLOAD_SERVER_REQ,
        LOG_UPLOAD_REQ,
        LOG_UPLOAD_RESP,
        LOG_UPLOAD_NTFY,

        //LCMS changes
        Get_Active_Features_Req,
        Get_Active_Features_Resp,
        LCMS_Ntfy,
        LCMS_Upgrade_Ntfy,
        LCMS_Exit_AppLauncher,

        GET_PARTICIPNTS_LIST_REQ,
        GET_PARTICIPNTS_LIST_RESP,
        GET_PARTICIPNTS_LIST_NTFY,
        PARTICIPNTS_LIST_NTFY,
        PARTICIPNTS_LIST_UPDTD_NTFY,
		
        //Multiple dispatch
        GET_MUL_DISP_CNFG_REQ,
        /// <summary>
        /// Last member. Append new commands after it so the values already in use stay the same.
        /// </summary>
        GET_MUL_DISP_CNFG_RESP
    }

    public enum IPAFailueReason
    {
        None,
        DispatcherDND,
        MemberOffline
    }

    public enum BlinkExpiryTypes
    {
        Timeout,
        NetworkDown,
        ReLogin
    }

    public enum CallTypes
    {
        Any,
        OneToOneCall,
        AdhocCall,
        PreArrangedCall,
        JoinGroupCall,
        BroadcastCall
    }

    public enum TransportExpiryTypes
    {
        Command,
        Transport
    }

    public enum ODLType
    {
        Any,
        OneTime,
        Continuous
    }

    public enum ODLReqType
    {
        Onetime,
        Periodic,
        All
    }

    /// <summary>
    /// Order matters: numbering starts at HANDSET_CLIENT = 0. The Description text is what is
    /// shown, so it may differ from the member name.
    /// </summary>
    public enum ClientType
    {
        [Description("Handset client")]
        HANDSET_CLIENT,

        [Description("Desktop client")]
        DESKTOP_CLIENT,

        [Description("Dispatch client")]
        DISPATCH_CLIENT,

        [Description("PDR client")]
        PDR_CLIENT,

        [Description("Interop client")]
        INTROP_CLIENT,

        [Description("Wi-Fi Only Client")]
        WIFI_ONLY_CLIENT,

        [Description("3rd Party POC Client")]
        THIRD_PARTY_POC_CLIENT,

        [Description("NNI Alias MDN >>SUMDN")]
        NNI_ALIAS_MDN_CLIENT,

        [Description("NNI Group MDN")]
        NNI_GROUP_MDN_CLIENT,

        [Description("3rd Party Mobile Client")]
        THIRD_PARTY_MOBILE_CLIENT,

        [Description("Cross Carrier PTT Client")]
        CROSS_CARRIER_CLIENT,

        [Description("RESERVED_CLIENT")]
        RESERVED_CLIENT,

        /// <summary>
        /// INVALID_CLIENT_TYPE falls between valid types, so no range check on the values can
        /// assume every valid type comes before it.
        /// </summary>
        [Description("INVALID_CLIENT_TYPE")]
        INVALID_CLIENT_TYPE,

        [Description("3rd Party Dispatcher Client")]
        THIRD_PARTY_DISPATCHER_CLIENT,

        [Description("Reserved Client1")]
        RESERVED_CLIENT1
    }

    public enum LocationTypes
    {
        None,
        GPS,
        CellInfo,
        OldLocation
    }

    public enum AuditTypes
    {
        Any,
        DispatcherOperation,
        ServerOperation,
        NetworkOperations
    }
    public enum AuditType
    {
        IPA,
        CALL,
        MCA,
        LOCATION,
        OPERATION,
        GENERIC,
        EXCEPTION,
        EXPIRY
    }


    /// <summary>
    /// Keys of the dictionary returned by GetAuditDetails. None (0) means no audit entry.
    /// </summary>
    public enum AuditCommands
    {
        None,
        Contact_Added,
        Contact_Deleted,
        Contact_renamed,
        Group_Added,
        Group_Deleted,
        Group_renamed,
        Group_Member_Added,
        Group_Member_Deleted,
        Group_Member_renamed,
        BroadcastGroup_Added,
        BroadcastGroup_Deleted,
        BroadcastGroup_renamed,
        BroadcastGroup_MemberCount_Changed,
        Dispatcher_Activated,
        Dispatcher_Deactivated,
        Dispatcher_Name_change,
        Dispatcher_MDN_change,
        Logged_In,
        Logged_Out,
        Dispatcher_Presence_Change,
        Dispatcher_Upgraded,
        Backup_Successful,
        Backup_Failure,
        Archival_Successful,
        Archival_Failure,
        LocalGroup_Member_Added,
        LocalGroup_Member_Deleted,
        LocalGroup_Added,
        LocalGroup_Deleted,
        LocalGroup_renamed,
        TGSc_Mode_Enabled,
        TGSc_Mode_Disabled,
        TGSc_Group_Added,
        TGSc_Group_Deleted,
        TGSc_Group_Priority_Changed,
        MonitorGroup_Added,
        MonitorGroup_Deleted,
        Network_Up,
        Network_Down,
        Map_Service_Up,
        Map_Service_Down,
        Partial_Service_Down,
        Device_Notification,
        Log_Upload_Success,
        Log_Upload_Failure,
        Log_Upload_Req_By_Server,
        Logged_In_Err,
        Map_Service_Provider_Up,
        Map_Service_Provider_Down
    }
}
