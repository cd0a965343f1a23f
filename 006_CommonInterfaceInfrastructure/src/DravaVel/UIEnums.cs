namespace DravaVel
{
    /// <summary>
    /// Records which screen or event started a call, so one call path can act differently per
    /// origin.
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
        BroadcastGroups
    }

    /// <summary>
    /// Actions sent to the monitor group view; CallReceive through CallEnd follow a call's life,
    /// and the rest handle list upkeep and dispatcher-on-call queries.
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
        DispOnCallFetchError 
    }

    public enum LocalGrpMode
    {
        CreateGroup,
        AddMembers,
        Modify,
        Rename
    }

    /// <summary>
    /// None means no logout is in progress; ForceLogout is kept apart from UserLogout so the two
    /// can be handled differently.
    /// </summary>
    public enum TypeOfLogout
    {
        None,
        UserLogout,
        ForceLogout
    }
}
