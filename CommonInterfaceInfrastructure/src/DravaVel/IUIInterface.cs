/*
 * Declares the contract the user-interface layer offers to the rest of the program, covering
 * notifications, map updates, call and floor control, recording, fonts, logging, alert timers and
 * application exit. It also hands back the module loader it works with through GetModuleLoader.
 * Callers depend only on these signatures, so adding a member forces every implementer to change.
 */
namespace DravaVel
{
    using ModuleLoader;
    using System.Drawing;
    using System.Resources;
    using System.Collections.Generic;

    /// <summary>
    /// The settable properties, such as RecordingState, ClientCapabilites and the feature flags,
    /// have only the storage and thread safety that the implementing class gives them.
    /// </summary>
    public interface IUIInterface
    {
        void postNotification(CUIEvent cUIEvent);
        void mapInitialization();
        void mapLoadNotification();
        void mapLocateNotification(string strJSONLocate);
        void mapGroupLocate(string strJSONGroupLocate);
        void mapLocateUserGroup(string strJSONUserLocate,string strJSONGroupLocate);
        void sendIPA(string m_strMDN); // send the IPA
        void sendIPA(string name, string strMDN); // send local group IPA
        void MoveToCallReadyState(CallReqDetails callReqDetails);
        void EndCall(string strCallID);
        void StartRecord(string strCallID, int recordingType);
        void StopRecord(string strCallID);
        string GetDispatcherName();
        void ReleaseFloor(string strCallID);
        void AcquireFloor(string strCallID);
        int SaveMapParameters(int nZoom, string strLat, string strLong);
        void UpdateMapAvailability(bool isAvailable);
        void postAuditMessage(string strActionStatus, string strMessage, long nTransactionKey, string strStatus);
        void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage);
        CurrentCallInfo GetCurrentCallInfo();
        void UpdateNonMonitorView();
        IModuleLoader GetModuleLoader();
        int SetFont(Font tHeaderFont, Font tGenericFontFamily);
        Font GetHeaderFont();
        Font GetGenericFont();
        void ResetDateFormat();
        void ResetTimeFormat();
        void postEngineNotification(Command MsgType, string strMessage);
        /// <summary>
        /// Differs from postEngineNotification only in capitalisation and parameter types. C#
        /// treats the two as unrelated methods, so an implementer must provide both and a caller
        /// picks one by exact name.
        /// </summary>
        void PostEngineNotification(Command command, CEngineLayerMessage engineLayerMessage); 
        int RecordingState { set; get; }
        void SendDeviceNotificationToCDEWrapper(string inputDeviceName, string inputDeviceId, string inputDeviceNumber, string outputDeviceName, string outputDeviceId, string outputDeviceNumber);
        DispatcherPresence GetPresenceState();
        void playtonehandler(ToneType toneType);
        void SetCallInfo(CUIEvent tUIEvent, int callStatus);
        void ReSetCallInfo();
        void CallControlProcess(CallInitiatingDevices currentActiveDevice);
        void SetCallState(CallState callStateParam);
        void FloorChangeRequest(Command FloorCommand);
        /// <summary>
        /// Optional defaults on interface members are bound at the call site from the static type.
        /// A call through IUIInterface that omits endCall therefore passes false, even if the
        /// implementing class declares a different default.
        /// </summary>
        void HandleNoAudioDevice(string audioNotificationMessage, bool endCall = false);
        void RefreshDeviceList();
        long ClientCapabilites { get; set; }
        void ShowTaskBar(string title, string message, NotificationStatus notificationStatus);
        void SetMapGroupColors(string jsMapColors);
        ResourceManager GetResourceManager();
        string GetDispatchersMDN();
        bool AdhocCallValidation(int count);
        void ExportRecordedFiletoDrive(string strCallID, string filePrefix);
        void PostODLReqToEngineLayer(string jSonRequest);
        void SendColorsAndContactsToMapOnLoad();
        bool IsTGSFeatureEnabled { get; set; }
        bool IsTGSModeEnabled { get; set; }
        TGScConfigParams ConfigParams { get; set; }
        void UpdateAlertGrid();
        bool IsBroadcastFeatureEnabled { get; set; }
        bool IsToneOnCallEnabled { get; set; }
        bool IsToastMsgEnabled { get; set; }
        void MaximizeUI();
        void RefreshAlertLogs();
        void RefreshAuditLogs(CUIEvent cUIEvent = null);
        void SetAuditParameters(AuditCommands auditCommands, string msg);
        void StartAlertReminderTimer();
        void StopAlertReminderTimer();
        int UpdateConfigFile(string fileName, string key, string Value);
        int GetStringPixelSize(string Data);
        /// <summary>
        /// All three lists default to null, so a call with no arguments passes three nulls and each
        /// parameter can arrive as null.
        /// </summary>
        bool ValidateContactsForLocation(List<object> contacts = null, List<object> groupList = null, List<object> lclGrpList = null);
        void openHelpPage();
        void ForceExitApplication();
        void ExitApplication();
    }
}
