/*
 * Defines enumerations for where a call was started, which monitor-group action is signalled, the
 * local-group editing mode and the kind of logout. Each enum lists its distinct members first and
 * then aliases that reuse those values, so several names compare equal. Enum.ToString on a shared
 * value returns only one of the names that share it.
 */
namespace DravaVel
{
    /// <summary>
    /// Distinct values run from Contact = 0 to eDispatcher = 14, and every later member is an
    /// alias. A new member appended after BROADCAST_TAB without an initializer would get 13 + 1 =
    /// 14 and silently equal eDispatcher, so new distinct members belong before the alias block.
    /// </summary>
    public enum MakeCallSource
    {
        Contact,
        Group,
        LocalGroup,
        Alert,
        Map,
        CallLog,
        AlertLog,
        MonitorGroupLoad,
        MonitorGroupInactiveSession,
        MonitorGroup,
        MonitorGroupCamping,
        IncomingCall,
        DeletedLocalGroup,
        BroadcastGroups,
        eDispatcher,
        CONTACTS_TAB = Contact,
        Contacts = Contact,
        GROUPS_TAB = Group,
        MAKE_CALL_SOURCE_ALERTS = Alert,
        MAKE_CALL_SOURCE_BROADCAST_ALERTS = Alert,
        Maps = Map,
        CALLLOG_CONTEXTMENU = CallLog,
        CALLLOG_CONTEXTMENU_BROADCAST = CallLog,
        MYLASTCALLS_TAB = CallLog,
        CONTEXTMENU_IPA_LOGS = AlertLog,
        CONTEXTMENU_BROADCAST_IPA_LOGS = AlertLog,
        MONITOR_SETUP = MonitorGroupLoad,
        MonitoredGroupList = MonitorGroup,
        Speeddial = MonitorGroup,
        DISPATCHER_MONITOR = MonitorGroup,
        DISPATCHER_LIST = MonitorGroup,
        MonitoredGroupCampOn = MonitorGroupCamping,
        BROADCAST_TAB = BroadcastGroups,
    }

    /// <summary>
    /// The 26 distinct values run from CallReceive = 0 to MGC_GROUP_SELECT = 25. Because aliases
    /// share values, one switch cannot hold case labels for both a name and its alias, such as
    /// CallEnd and EndCallAlert; the compiler rejects them as duplicate cases.
    /// </summary>
    public enum MonitorGroupActions
    {              
        CallReceive,
        CallConnect,
        CallDisconnect,
        CallEnd,
        GroupRename, 
        GroupRemove, 
        PopulateGroupDetails,
        Idle,
        OutGoingCall,
        DeleteInvalidGroups,
        IncomingCall,
        TGscGroupAdded,
        TGscGroupUpdated,
        TGscGroupDeleted,
        DispJoinedCall,
        NoDispOnCall, 
        DispOnCallListRcvd,
        DispOnCallFetchError, 
        ADD_MONITORGROUP,
        UPDATE_MONITORGROUP,
        TGSC_GROUPS_COUNT,
        DISCONTINUE_CAMPINGS,
        LED_STATUS_CHANGE,
        MGA_DELETE_CONTACT,
        MGA_DELETE_GROUP,
        MGC_GROUP_SELECT,
        MGC_CONFERENCE_MISSED_CALL = CallReceive,
        MGC_CONFERENCE_END_CALL = CallEnd,
        EndCallAlert = CallEnd,
        ACTIVATE_CALL_CONNECT = CallConnect,
        ACTIVATE_CALL_DISCONNECT = CallDisconnect,
        CallDissconnect = CallDisconnect,
        MGC_GROUP_RENAME = GroupRename,
        REMOVE_MONITORGROUP = GroupRemove,
        MGC_DELETE_COMPLETE = GroupRemove,
        LOAD_MONITOREDGROUPS = PopulateGroupDetails,
        LoadGroups = PopulateGroupDetails,
        MGC_GROUPS_LOAD = PopulateGroupDetails,
        eStop = CallDisconnect,
        RETRIEVE_MONITORLIST = PopulateGroupDetails,
        DELETE_MONITORGROUP = TGscGroupDeleted,
        MGC_GROUPS_STORE = TGscGroupAdded,
        MGC_GROUPS_UPDATE = TGscGroupUpdated,
        NotMonitored = OutGoingCall,
        eNotify = IncomingCall,
        ePattern = CallConnect,
        OutgoingCall = OutGoingCall,
        REMOVE_INVALID_GROUPS = DeleteInvalidGroups,
        TGScGroupAdd = TGscGroupAdded,
        TGScGroupUpdate = TGscGroupUpdated,
        TGScGroupDelete = TGscGroupDeleted,
        DispatcherJoinedCall = DispJoinedCall,
        ADD_DISPATCHER_AS_PART_OF_MONITOREDGROUP = DispJoinedCall,
        NoDispatcherOnCall = NoDispOnCall,
        REMOVE_DISPATCHER_FROM_MONITOREDGROUP = NoDispOnCall,
        REMOVE_DISPATCHER_FROM_ADHOCGROUP = NoDispOnCall,
        DispatchersOnCallList = DispOnCallListRcvd,
        GROUPS_MONITORING_THIS_DISPATCHER = DispOnCallListRcvd,
        InfoException = DispOnCallFetchError,
    }

    /// <summary>
    /// RemoveMembers and DELETE both equal Modify (2), so code that receives the value cannot tell
    /// them apart.
    /// </summary>
    public enum LocalGrpMode
    {
        CreateGroup,
        AddMembers,
        Modify,
        Rename,
        ADD_ADHOC_MODE = CreateGroup,
        Create = CreateGroup,
        ADD_MEMEBERS_MODE = AddMembers,
        RemoveMembers = Modify,
        DELETE = Modify,
    }

    public enum TypeOfLogout
    {
        None,
        UserLogout,
        ForceLogout,
        PartialServiceDown,
        UserIDDeactivated,
        DISPATCHER_LOGOUT = UserLogout,
        LOGOUT_FORCE = ForceLogout,
    }
}
