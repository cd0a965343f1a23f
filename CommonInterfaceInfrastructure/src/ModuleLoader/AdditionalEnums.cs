/*
 * Collects shared enumerations for contact-grid state, message direction, alert and action status,
 * network state, presence, group-member changes, map color settings, LCMS events and participant
 * actions. Most enums put their distinct members first and then map alias names onto those values.
 * Enum.Parse accepts any of the names and yields the distinct value, while turning a value back
 * into text returns just one of the names that share it. Description attributes from
 * System.ComponentModel can be read only through reflection, since ToString returns the member
 * name.
 */
namespace ModuleLoader
{
    using System.ComponentModel;

    /// <summary>
    /// Values are set out of declaration order, and UnChecked is 0. An unset field therefore reads
    /// as UnChecked, and InterMediate is 2.
    /// </summary>
    public enum ContactsHeaderCheckBoxState
    {
        Checked = 1,
        UnChecked = 0,
        InterMediate = 2
    }

    /// <summary>
    /// The only member is 0, so default(ActiveCall) equals ActiveSessionID.
    /// </summary>
    public enum ActiveCall
    {
        ActiveSessionID = 0
    }

    /// <summary>
    /// Seven aliases, among them None, IGNORE and LOCAL, share 0 with Any, so default(Direction)
    /// and any of those names parse to Any. Control = 3 is the last distinct value.
    /// </summary>
    public enum Direction
    {
        Any,
        Incoming,
        Outgoing,
        Control,
        All = Any,
        NONE = Any,
        None = Any,
        NA = Any,
        IGNORE = Any,
        LOCAL = Any,
        INSIDE = Any,
        Inbound = Incoming,
        In = Incoming,
        IN_BOUND = Incoming,
        FROM = Incoming,
        Down = Incoming,
        Outbound = Outgoing,
        OUT = Outgoing,
        OUTGOING = Outgoing,
        eOut = Outgoing,
        OUTSIDE = Outgoing,
        CSS = Outgoing,
        Request = Outgoing,
        DIRECTION_MENU_INTERNAL_REQ = Control,
        USER_DISPATCHER = Control,
    }

    /// <summary>
    /// Distinct values run from UnAttended = 0 to Expired = 5. default(ActionStatus) is UnAttended,
    /// and pending and eCreated are aliases of it.
    /// </summary>
    public enum ActionStatus
    {
        UnAttended,
        Parked,
        Attended,
        Completed,
        Expiring,
        Expired,
        UNATTENDED = UnAttended,
        Unattended = UnAttended,
        ACTION_STATUS_UNATTENDED = UnAttended,
        CONST_ACTIONSTATUS_UNATTENDED = UnAttended,
        eActionStatusUnattended = UnAttended,
        ALERT_NOT_ATTTENTED = UnAttended,
        eCreated = UnAttended,
        pending = UnAttended,
        ACTION_STATUS_PENDING = UnAttended,
        PARKED = Parked,
        ACTION_STATUS_PARKED = Parked,
        CONST_ACTIONSTATUS_PARKED = Parked,
        eActionStatusParked = Parked,
        ATTENDED = Attended,
        attended = Attended,
        ACTION_ATTTENDED = Attended,
        ACTION_STATUS_ATTENDED = Attended,
        CONST_ACTIONSTATUS_ATTENDED = Attended,
        eActionStatusActended = Attended,
        eAttended = Attended,
        ACTION_STATUS_COMPLETED = Completed,
        CONST_ACTIONSTATUS_COMPLETED = Completed,
        ALERTEXPIRING = Expiring,
        ACTION_STATUS_EXPIRING = Expiring,
        eRemainderRepeat = Expiring,
        ACTION_STATUS_REMINDED = Expiring,
        ALERTEXPIRED = Expired,
        ACTION_STATUS_EXPIRED = Expired,
        eReminderOver = Expired,
        ACTION_STATUS_AUTO_REMOVED = Expired,
    }

    /// <summary>
    /// NetworkDown is 0, so an unassigned NetworkStatus field reads as NetworkDown. IPA_MODE (5)
    /// and MSN_MODE (6) have no aliases.
    /// </summary>
    public enum NetworkStatus
    {
        NetworkDown,
        NetworkUp,
        NetworkReset,
        TransportInProgress,
        TransportInProgressError,
        IPA_MODE,
        MSN_MODE,
        NETWORK_DISCONNECTED = NetworkDown,
        NETWORK_CONNECTED = NetworkUp,
        NETWORK_UP = NetworkUp,
        ONLINE = NetworkUp,
        NETWORK_RESET = NetworkReset,
        TRANSPORT_INPROGRESS = TransportInProgress,
        CONNECTING = TransportInProgress,
        TRANSPORT_ERROR = TransportInProgressError,
    }

    public enum MonitorGroupState
    {
        Active,
        InCall,
        Idle,
        CampedListening,
        TEST,
        WAITING,
        Actived = Active,
        SendReceived = InCall,
        NONSELECT = Idle,
    } 

    /// <summary>
    /// Numbering starts at 1, so default(TGScAddMemberBy) is 0, which has no name and fails
    /// Enum.IsDefined. The Description texts match the member names.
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
    /// CheckBoxColumn is -1, while GPSStatusImage and PresenceStatusImage are 0 and 1. The default
    /// value 0 is therefore GPSStatusImage, not the check-box column.
    /// </summary>
    public enum ContactColumnIndex
    {
        CheckBoxColumn =-1,
        GPSStatusImage =0,
        PresenceStatusImage=1
    }

    /// <summary>
    /// Success and its alias None are 0, so default(DefaultBackUpErrorCode) reads as Success. The
    /// six failure codes run from 1 to 6, and each alias maps onto one of them; for example,
    /// RestoreFailedAlreadyDefault equals NoChangeRequired (5).
    /// </summary>
    public enum DefaultBackUpErrorCode
    {
        Success,
        DefaultPathNotAvailable,
        UnableToRetrieveDefaultValues,
        SpaceNotAvailable,
        DataGreaterThanDefaultSize,
        NoChangeRequired,
        CurrentPathNotAvailable,
        None = Success,
        RestoreDefaultFailedNotSameLocationNo = DefaultPathNotAvailable,
        DefaultSpaceFoundLess = SpaceNotAvailable,
        DefaultBackupPathMismatchInvalidSpace = DataGreaterThanDefaultSize,
        RestoreFailedAlreadyDefault = NoChangeRequired,
        RestoreDefaultFailedOk = CurrentPathNotAvailable,
        OtherErrorMessagePrinted = UnableToRetrieveDefaultValues,
    }

    /// <summary>
    /// Values are -1, 0 and 1, so default(DispatcherPresence) is Dnd, not Offline. An uninitialized
    /// field reads as Dnd, while UnInitialized shares -1 with Offline.
    /// </summary>
    public enum DispatcherPresence
    {
        Offline = -1,
        Dnd = 0,
        Online = 1,
        UnInitialized = Offline,
        DND = Dnd,
        DP_UNAVAILABLE = Dnd,
        BUSY = Dnd,
        DISP_STATUS_OFFHOOK = Dnd,
        Available = Online,
        DP_AVAILABLE = Online,
        eAvailable = Online,
    }

    /// <summary>
    /// None is written as default, which is 0. Added follows as 1, Deleted as 2, NameChange as 3
    /// and PrivilegeChange as 4, and eGroupMemberStateInvalid is an alias of None.
    /// </summary>
    [System.Serializable]
    public enum GroupMemberState
    {
        None = default,
        Added,
        Deleted,
        NameChange,
        PrivilegeChange,
        eGroupMemberStateInvalid = None,
        MEMBER_ADDED = Added,
        eGroupMemberStateAdded = Added,
        MEMBER_DELETED = Deleted,
        eGroupMemberStateDeleted = Deleted,
        MEMBER_NAME_CHANGED = NameChange,
        eGroupMemberStateRenamed = NameChange,
        MEMBER_PRIVILAGE_CHANGED = PrivilegeChange,
    }

    public enum FilterType
    {
        Alerts,
        CallLogs,
        AuditLogs,
        ALERTLOGS = Alerts,
        AlertLogs = Alerts,
        CALLLOGS = CallLogs,
        AUDITLOGS = AuditLogs,
    }

    /// <summary>
    /// Success and its aliases are 0, so default(LocalGroupResult) reads as success. NoChange (1)
    /// and ContactsExistInGroup (4) have no aliases.
    /// </summary>
    public enum LocalGroupResult
    {
        Success,
        NoChange,
        DuplicateName,
        Exception,
        ContactsExistInGroup,
        success = Success,
        ADHOC_GROUP_ADDED_SUCCESSFULLY = Success,
        duplicate = DuplicateName,
        DuplicateGrp = DuplicateName,
        ADHOC_GROUP_ALREADY_EXISTS = DuplicateName,
        failure = Exception,
    }

    /// <summary>
    /// The first three members are 0, 1 and 2. MEMBER_CORP_INVALID jumps to 99, and ADHOC, having
    /// no initializer, takes 99 + 1 = 100. The aliases after ADHOC carry initializers, so they do
    /// not continue that count.
    /// </summary>
    public enum MemberCorp
    {
        [Description("Contact is ALVILIN subscriber")]
        MEMBER_CORP_ALVILIN,

        [Description("External ALVILIN subscriber")]
        MEMBER_CORP_EXT,

        [Description("Contact is non ALVILIN subscriber. -MPTT")]
        MEMBER_CORP_EXT_MPTT,

        [Description("Invalid contact type")]
        MEMBER_CORP_INVALID = 99,
        ADHOC,
        CENTERCONSOLE = MEMBER_CORP_ALVILIN,
        MEMBER_CORP_PUBLIC = MEMBER_CORP_EXT,

    }

    /// <summary>
    /// Numbering starts at 1 with Marker, giving Fence 2, GROUP 3 and Automatic 4.
    /// default(MapColorSettingType) is 0, which has no name.
    /// </summary>
    public enum MapColorSettingType
    {
        Marker = 1,
        Fence,
        GROUP,
        Automatic,
        MapColorSettingTypeGroup = GROUP,
    }

    public enum MapRadiusType
    {
        Kilometre,
        Miles
    }

    /// <summary>
    /// Distinct values run from Any = 0 to AT_SYSTEMUSAGE = 10. The alias groups cover only Any and
    /// the five values up to BroadcastMissedCallAlert = 5, so types 6 to 10 are known by one name
    /// each.
    /// </summary>
    public enum AlertTypes
    {
        Any,
        IpaAlert,
        OneToOneMissedCallAlert,
        AdhocGroupMissedCall,
        PreArrangedGroupMissedCallAlert,
        BroadcastMissedCallAlert,
        ALERT_CONFERENCE_INVITE,
        ALERT_CONFERENCE_USER_JOINED,
        ALERT_CONFERENCE_USER_LEFT,
        AT_SYSTEMHEALTH,
        AT_SYSTEMUSAGE,
        All = Any,
        None = Any,
        ActiveAlerts = IpaAlert,
        Emergency = IpaAlert,
        IPA_ALERT = IpaAlert,
        ALERT_IPA = IpaAlert,
        ALERT_TYPE_IPA = IpaAlert,
        eAlertTypeIPA = IpaAlert,
        IPA = IpaAlert,
        AT_HOTLINE = IpaAlert,
        EmergencyAlerts = OneToOneMissedCallAlert,
        PTTAlert = OneToOneMissedCallAlert,
        ONETOONECALLSTATUS = OneToOneMissedCallAlert,
        ALERT_TYPE_ONE_TO_ONE_MISSED_CALL = OneToOneMissedCallAlert,
        eAlertTypeOne2OneCall = OneToOneMissedCallAlert,
        MISSEDCALL_O2O = OneToOneMissedCallAlert,
        AT_MISSEDCALL = OneToOneMissedCallAlert,
        MissedAlerts = AdhocGroupMissedCall,
        NoResponse = AdhocGroupMissedCall,
        ADHOC_1TO1GROUPCALLSTATUS = AdhocGroupMissedCall,
        ALERT_TYPE_ADHOC_GROUP_MISSED_CALL = AdhocGroupMissedCall,
        eAlertTypeAdhocCall = AdhocGroupMissedCall,
        MISSEDCALL_P2P = AdhocGroupMissedCall,
        SMSAlerts = PreArrangedGroupMissedCallAlert,
        AMBE = PreArrangedGroupMissedCallAlert,
        ADHOC_GROUPCALLSTATUS = PreArrangedGroupMissedCallAlert,
        ALERT_TYPE_GROUP_MISSED_CALL = PreArrangedGroupMissedCallAlert,
        eAlertTypeGroupCall = PreArrangedGroupMissedCallAlert,
        MISSEDCALL_PRIVGRP = PreArrangedGroupMissedCallAlert,
        AT_GRPMISSEDCALL = PreArrangedGroupMissedCallAlert,
        RequestCallback = BroadcastMissedCallAlert,
        LowBattery = BroadcastMissedCallAlert,
        BROADCAST_GROUPCALLSTATUS = BroadcastMissedCallAlert,
        ALERT_TYPE_BROADCAST_GROUP_MISSED_CALL = BroadcastMissedCallAlert,
        eAlertTypeBroadcastGroupCall = BroadcastMissedCallAlert,
        MISSEDCALL_BROADCAST = BroadcastMissedCallAlert,
    }

    /// <summary>
    /// A plain sequence from 0 to 6, whose names match IUIInterface method names such as EndCall
    /// and FloorChangeRequest.
    /// </summary>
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

    /// <summary>
    /// None is 0 and is the default. BOTH and eDisplayAlertTypeAll share 1 with All, and the last
    /// distinct value is eDisplayAlertTypeParked = 5.
    /// </summary>
    public enum DisplayAlertType
    {
        None,
        All,
        IPA,
        MCA,
        CURRENTSTATUS,
        eDisplayAlertTypeParked,
        ALERT_TYPE_NONE = None,
        NONE = None,
        ALERT_TYPE_ALL = All,
        BOTH = All,
        eDisplayAlertTypeAll = All,
        ALERT_TYPE_IPA = IPA,
        eDisplayAlertTypeOne2Alert = IPA,
        OnetoOneCall = IPA,
        INDIVIDUAL = IPA,
        ALERT_TYPE_MCA = MCA,
        eDisplayAlertTypeMissCall = MCA,
        GroupCall = MCA,
    }

    /// <summary>
    /// None, NoError and Success all equal 0, so 0 is the no-error result. The color-clash aliases
    /// map onto the four clash codes 1 to 4, and MapColorSettingsError_InvalidGroupID is 5.
    /// </summary>
    public enum MapColorSettingsError
    {
        None,
        GrpEqualToOverlappedColor,
        CmnEqualToGroupColor,
        CntctEqualToOverlappedColor,
        CmnEqualToContactColor,
        MapColorSettingsError_InvalidGroupID,
        NoError = None,
        Success = None,
        EqualToGroupColor = GrpEqualToOverlappedColor,
        CommonMemberSameAsDefalutGroupColor = GrpEqualToOverlappedColor,
        EqualToCommonMemberColor = CmnEqualToGroupColor,
        ContactColorEqualsCommonMemberColor = CntctEqualToOverlappedColor,
        DefalutContactsColorSameAsCommonMember = CntctEqualToOverlappedColor,
        CommonMemberColorEqualsContactColor = CmnEqualToContactColor,
        CommonMemberSameAsDefalutContactsColor = CmnEqualToContactColor,
    }

    /// <summary>
    /// The five distinct values are 0 to 4, each with two aliases; LCMS_MANDATORY_UPDATE, for
    /// instance, equals DenyClient (1).
    /// </summary>
    public enum LCMSEventType
    {
        DenyDevice,                 /// <param name ="DenyDevice">Handling when device is deny listed.</param> 
        DenyClient,                 /// <param name ="DenyClient">Handling when client is deny listed.</param>
        DeviceSupportEnding,        /// <param name ="DeviceSupportEnding">Handling when device is end of support listed.</param>
        ClientSupportEnding,        /// <param name ="ClientSupportEnding">Handling when client is end of support listed.</param>
        UpgradeAvailable,            /// <param name ="UpgradeAvailable">Handling when upgrade is available.</param>
        DENY_DEVICE = DenyDevice,
        LCMS_DEVICE_UPDATE = DenyDevice,
        DENY_CLIENT = DenyClient,
        LCMS_MANDATORY_UPDATE = DenyClient,
        DEVICE_SUPPORT_END = DeviceSupportEnding,
        LCMS_CLIENT_UPDATE = DeviceSupportEnding,
        CLIENT_SUPPORT_END = ClientSupportEnding,
        LCMS_RECOMMENDED_UPDATE = ClientSupportEnding,
        UPGRADE_AVAILABLE = UpgradeAvailable,
        LCMS_AVAILABLE_UPDATE = UpgradeAvailable,
    }

    /// <summary>
    /// Six distinct values from 0 to 5 with no aliases; Disabled is 0 and therefore the default.
    /// </summary>
    public enum LCMSFeatureStatus
    {
        Disabled,                   /// <param name="Disabled">Used to store diabled status when Get_Active_Features_Resp is received.</param>
        Enabled,                    /// <param name="Enabled">Used to store enabled status when Get_Active_Features_Resp is received.</param>
        FailureNtfyReceived,        /// <param name="FailureNtfyReceived">Used to store disabled status when LCMS_Ntfy with failure error code is received.</param>
        SuccessNtfyReceived,         /// <param name="SuccessNtfyReceived">Used to store enabled status when LCMS_Ntfy with error code success is received.</param>
        Disabled_out_of_service,
        Enabled_opt_out,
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
