namespace ModuleLoader
{
    using System.ComponentModel;

    /// <summary>
    /// Explicit values: unchecked is 0, so a default value means unchecked, and InterMediate (2)
    /// marks a partial selection.
    /// </summary>
    public enum ContactsHeaderCheckBoxState
    {
        Checked = 1,
        UnChecked = 0,
        InterMediate = 2
    }

    /// <summary>
    /// Session ID 0 identifies the active call session.
    /// </summary>
    public enum ActiveCall
    {
        ActiveSessionID = 0
    }

    public enum Direction
    {
        Any,
        Incoming,
        Outgoing
    }

    public enum ActionStatus
    {
        UnAttended,
        Parked,
        Attended,
        Completed,
        Expiring,
        Expired
    }

    public enum NetworkStatus
    {
        NetworkDown,
        NetworkUp,
        NetworkReset,
        TransportInProgress,
        TransportInProgressError
    }

    public enum MonitorGroupState
    {
        Active,
        InCall,
        Idle
    } 

    /// <summary>
    /// Starts at 1, so a default value of 0 matches neither mode.
    /// </summary>
    public enum TGScAddMemberBy
    {
        [Description("SUMDN")]
        SUMDN= 1, 

        [Description("GroupId")]
        GroupId= 2
    }
    
    public enum ToolTipDisplayMode
    {
        Default,
        Permanent
    }
    /// <summary>
    /// CheckBoxColumn is -1, outside the grid's 0-based column indices; the image columns sit at 0
    /// and 1.
    /// </summary>
    public enum ContactColumnIndex
    {
        CheckBoxColumn =-1,
        GPSStatusImage =0,
        PresenceStatusImage=1
    }

    public enum DefaultBackUpErrorCode
    {
        Success,
        DefaultPathNotAvailable,
        UnableToRetrieveDefaultValues,
        SpaceNotAvailable,
        DataGreaterThanDefaultSize,
        NoChangeRequired,
        CurrentPathNotAvailable
    }

    /// <summary>
    /// Offline is -1 so that Dnd (0) and Online (1) keep their numeric values. A default value
    /// reads as Dnd, not Offline.
    /// </summary>
    public enum DispatcherPresence
    {
        Offline = -1,
        Dnd = 0,
        Online = 1
    }

    [System.Serializable]
    public enum GroupMemberState
    {
        /// <summary>
        /// Set to default, which is 0, so a new or deserialized value with no state reads as None.
        /// </summary>
        None = default,
        Added,
        Deleted,
        NameChange,
        PrivilegeChange
    }

    public enum FilterType
    {
        Alerts,
        CallLogs,
        AuditLogs
    }

    public enum LocalGroupResult
    {
        Success,
        NoChange,
        DuplicateName,
        Exception
    }

    public enum MemberCorp
    {
        [Description("Contact is ALVILIN subscriber")]
        MEMBER_CORP_ALVILIN,

        [Description("External ALVILIN subscriber")]
        MEMBER_CORP_EXT,

        [Description("Contact is non ALVILIN subscriber. -MPTT")]
        MEMBER_CORP_EXT_MPTT,

        /// <summary>
        /// Fixed at 99 so the valid values 0 to 2 can grow without reaching the invalid marker.
        /// </summary>
        [Description("Invalid contact type")]
        MEMBER_CORP_INVALID = 99

    }

    public enum MapColorSettingType
    {
        /// <summary>
        /// Starts at 1; Fence is 2, and 0 is not a valid setting type.
        /// </summary>
        Marker = 1,
        Fence
    }

    public enum MapRadiusType
    {
        Kilometre,
        Miles
    }

    public enum AlertTypes
    {
        Any,
        IpaAlert,
        OneToOneMissedCallAlert,
        AdhocGroupMissedCall,
        PreArrangedGroupMissedCallAlert,
        BroadcastMissedCallAlert
    }

    public enum UiCommands
    {
        EndCall,
        MoveToCallReadyState,
        CallControlProcess,
        PostMessage,
        SetCallInfo,
        ReSetCallInfo,
        FloorChangeRequest
    }

    public enum DisplayAlertType
    {
        None,
        All,
        IPA,
        MCA
    }

    /// <summary>
    /// Names which pair of map colours clash, so the settings screen can reject the clash.
    /// </summary>
    public enum MapColorSettingsError
    {
        None,
        GrpEqualToOverlappedColor,
        CmnEqualToGroupColor,
        CntctEqualToOverlappedColor,
        CmnEqualToContactColor
    }

    public enum LCMSEventType
    {
        DenyDevice,                 /// <param name ="DenyDevice">Handling when device is deny listed.</param> 
        DenyClient,                 /// <param name ="DenyClient">Handling when client is deny listed.</param>
        DeviceSupportEnding,        /// <param name ="DeviceSupportEnding">Handling when device is end of support listed.</param>
        ClientSupportEnding,        /// <param name ="ClientSupportEnding">Handling when client is end of support listed.</param>
        UpgradeAvailable            /// <param name ="UpgradeAvailable">Handling when upgrade is available.</param>
    }

    /// <summary>
    /// Feature state is set both by Get_Active_Features_Resp and by LCMS_Ntfy, so each member
    /// records which message set it.
    /// </summary>
    public enum LCMSFeatureStatus
    {
        Disabled,                   /// <param name="Disabled">Used to store diabled status when Get_Active_Features_Resp is received.</param>
        Enabled,                    /// <param name="Enabled">Used to store enabled status when Get_Active_Features_Resp is received.</param>
        FailureNtfyReceived,        /// <param name="FailureNtfyReceived">Used to store disabled status when LCMS_Ntfy with failure error code is received.</param>
        SuccessNtfyReceived         /// <param name="SuccessNtfyReceived">Used to store enabled status when LCMS_Ntfy with error code success is received.</param>
    }

    public enum ParticipantActions
	{
        GetParticipantList,
        PopulatePartList,
        ToggleBtnState,
        ToggleEndBtnState,
        PopulateMenuListOnMCARec,
        CallEnded
    }

    public enum ODLVisibility
    {
        Default,
        Portable
    }
}
