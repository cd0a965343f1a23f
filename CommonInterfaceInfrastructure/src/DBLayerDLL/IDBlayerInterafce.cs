using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using ModuleLoader;
using System.Resources;
using Npgsql;
using System.Data;
using System.Drawing;

namespace DBLayerDLL
{
    /// <summary>
    /// Contract for the database layer used by the other modules; most members return an integer
    /// status.
    /// </summary>
    public interface IDBlayerInterafce
    {
        int InitializeDBLayer(IModuleLoader intfModuleHandler);
        int UnInitalizeDBLayer();
        int StartProcessing(ResourceManager tResourceManger);
        /// <summary>
        /// Runs the query synchronously, tagged with the given message type.
        /// </summary>
        int ExecuteSync(eDBMessageType msgType, string strQuery);
        String GetOneTimeQuery(QueryID nQueryID);
        /// <summary>
        /// Builds a command from raw text; its parameters are set through SetParams.
        /// </summary>
        NpgsqlCommand GetOneTimeCommand(string cmdText);
        /// <summary>
        /// Overloads accept string or integer parameter values.
        /// </summary>
        int SetParams(NpgsqlCommand dbCommand, string strParamName, string strParamvalue);
        int SetParams(NpgsqlCommand dbCommand, string strParamName, int strParamvalue);
        /// <summary>
        /// The QueryType decides the kind of result, so the return is an untyped Object.
        /// </summary>
        Object ExecuteOneTimeCommand(NpgsqlCommand dbCommand, QueryType nQueryType);
        /// <summary>
        /// Counterpart to GetOneTimeCommand for a command that is no longer needed.
        /// </summary>
        int DestroyOneTimeCommand(NpgsqlCommand dbCommand);
        int ExecuteIPAMessage(CIPADBMessage dbIPAMessage);
        /// <summary>
        /// Group messages are passed by ref, so the implementation may write back into the caller's
        /// message.
        /// </summary>
        int ModifyGroupInfoAtDB(ref CDBGroupMessage tContactMessage);
        int DeleteGroupInfo();
        int InsertGroupInfoIntoDB(ref CDBGroupMessage tDBGroupMessage);
        int InsertGroupMemberInfoDB(ref CDBGroupMessage tDBGroupMessage);
        int ModifyGroupMemberInfo(ref CDBGroupMessage tDBGroupMessage);
        int ModifyGroupInfo(ref CDBGroupMessage tDBGroupMessage);
        int DeleteGroupInfo(ref CDBGroupMessage tDBGroupMessage);
        ArrayList DeleteGroupMemberInfo(ref CDBGroupMessage tDBGroupMessage);
        /// <summary>
        /// Returns one cell of the contacts grid, addressed by row and column, after sorting and
        /// filtering.
        /// </summary>
        Object ContactsDataRetreiver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder, string strFilterText);
        /// <summary>
        /// Row count for the same filter text passed to ContactsDataRetreiver.
        /// </summary>
        int ContactsDataRetreiverCount(string strFilterText);
        void ContactChecked(bool bChecked, int nRowIndex, int nColumnIndex);
        int SetContactDeActivation();
        int InsertContactInfoIntoDB(ref CDBContactMessage tContactMessage);
        int UpdateContactInfoIntoDB(ref CDBContactMessage tContactMessage);
        int DeleteContact(CDBContactMessage tContactMessage);
        int DeleteContactInfoIntoDB();
        int ModifyContactInfoAtDB(ref CDBContactMessage tContactMessage);
        String GetLastKnownLocation();
        bool IsGroupActive(string strGroupID);
        string GetGroupName(string strGroupID);
        DataSet GetGroupDataSet();
        DataSet GetContactDataSet();
        DataTable GetIPAPendingDataTable();
        DataTable GetMonitredList();
        int InsertIntoMoniteredList(ref CDBMonitorGroupMessage tDBMonitorGroupMessage);
        int UpdateMonitoredList(ref CDBMonitorGroupMessage tDBMonitorGroupMessage);
        /// <summary>
        /// Looks up the monitored group at the given position and fills the message passed by ref.
        /// </summary>
        int FetchMonitoredGroupDetails(int nPositionIndex, ref CDBMonitorGroupMessage tDBMonitorGroupMessage);
        int FetchMonitoredCampedGroupDetails(ref CDBMonitorGroupMessage tDBMonitorGroupMessage);
        DataTable GetCallLogs();
        DataTable GetRecordingLogs();
        DataTable GetAllIPARecords();
        int GetContactsCount();
        int GetGroupsCount();
        DataSet GetAdhocGroups();
        LocalGroupResult InsertIntoAdhocGroups(CDBAdhocInfoMessage tDBAdhocInfoMessage);
        object GetParamValue(string strParamName);
        /// <summary>
        /// The description is optional and defaults to null.
        /// </summary>
        int UpdateParamValues(string strParamName, string strParamValue, string strParamDescription = null);
        Object GetParamDescription(string strParamName);
        int UpdateAlerts(long nAlertID, int nActionStatus);
        /// <summary>
        /// Overload that applies the same action status to several alerts at once.
        /// </summary>
        int UpdateAlerts(List<long> nAlertID, int nActionStatus);
        int InsertCallRecord(CDBCallInfoMessage tCallInfoMessage);
        int InsertRecordingData(CRecordingInfoMessage tRecordingInfoMessage);
        int UpdateRecordingData(CRecordingInfoMessage tRecordingInfoMessage);
        /// <summary>
        /// callIndex is passed by ref so the call record index can be returned to the caller.
        /// </summary>
        int UpdateCallRecord(CDBCallInfoMessage tCallInfoMessage, ref long callIndex);
        int DeleteFromMonitoredList(int nPositionIndex);
        int IsGroupMonitored(string strGroupID);
        int GetDispatcherID();
        string GetContactName(string strMDN);
        ArrayList GetGroupMembersName(string strGroupID);
        ArrayList GetGroupMembersUri(string strGroupID);
        void InsertIntoLastMapMembers(CDBLastMapMembers tDBLastMapMembers);
        void DeleteFromLastMapMembers();
        ArrayList GetLastMapMembers();
        ArrayList GetLastMapLocatedGroups();
        /// <summary>
        /// Stale sessions found for the group are returned through the ref list.
        /// </summary>
        int RemoveInvalidCallNotification(string strGroupID, ref ArrayList staleSessions);
        int InsertCallNotification(CDBCallNotificationMessage tCallNotificationMessage);
        int UpdateCallNotification(CDBCallNotificationMessage tCallNotificationMessage);

        // Use DateTime tCallTimeStamp
        void UpdateRejoinCallNotificationActionStatus(DateTime dtCallTimeStamp);

        int IsGroupMonitoredSessionActive(string strGroupID);
        String LastMapCenterLat();
        String LastMapCenterLong();
        String LastMapZoom();
        /// <summary>
        /// Expired alerts are returned in two ref lists, split into monitored and non-monitored.
        /// </summary>
        int UpdateCallAlertExpiry(ref ArrayList tMonitercallAlertExpired, ref ArrayList tNonMonitercallAlertExpired, List<string> InCallGroupIds, BlinkExpiryTypes blinkExpiryItems);
        int UpdateIPAExpiry();
        /// <summary>
        /// The session ID is optional and defaults to null.
        /// </summary>
        int UpdateMonitoredListSessionStatus(int nPositionIndex, int nSessionStatus, string strSessionID = null);
        String GetGPSExpiredMDNs();
        DataTable GetCallNotificationsInfo();
        void PopulateGroupNames();
        /// <summary>
        /// Cell-level retriever for call notifications; it pairs with
        /// CallNotificationDataRetreiverCount.
        /// </summary>
        Object CallNotificationDataReteriver(int nRowIndex, int nColumnIndex, string strSortOrder);
        int CallNotificationDataRetreiverCount();
        int RetrieveAdhocGroupCount();
        DataTable GetTableValues(LogsFilterPrams logsFilterPrams);
        DataTable GetValues(string TableName, Dictionary<string, CPrimaryKyeInfo> tDicPimaryKeyToValue);
        
        

        /// <summary>
        ///  To Retrieve the details of Alerts Datagridview
        /// </summary>
        /// <param name="nRowIndex"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="strColumnName"></param>
        /// <param name="strSortOrder"></param>
        /// <returns></returns>
        Object AlertsDataReteriver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder);
        /// <summary>
        /// Same as the overload above, but limited to one alert type.
        /// </summary>
        Object AlertsDataReteriver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder, DisplayAlertType alertType);
        int AlertsDataRetreiverCount();
        /// <summary>
        /// Count for the alert type passed to the filtered retriever.
        /// </summary>
        int AlertsDataRetreiverCount(DisplayAlertType alertType);

        /// <summary>
        /// To retrieve the Logs Table Row Counts 
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <returns></returns>
        int GetRowsCount(LogsFilterPrams logsFilterPrams);
        /// <summary>
        /// For Getting Recording Details for the selected Call Index
        /// </summary>
        /// <param name="nCallIndex"></param>
        /// <param name="nRecorderID"></param>
        /// <returns></returns>
        Object GetRecordingFile(long nCallIndex, long nRecorderID);
        DataTable GetRecordingDetails(long nCallIndex);
        /// <summary>
        /// Groups grid retriever; the filter text should match the one passed to
        /// GroupsDataRetreiverCount.
        /// </summary>
        Object GroupsDataReteriver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder, string strFilterText);
        int GroupsDataRetreiverCount(string strFilterText);
        Object GroupMembersDataReteriver(int nRowIndex, int nColumnIndex, string strGroupID, string strSortOrder);
        int GroupMembersDataRetreiverCount(string strGroupID);
        DataRowCollection GetGroupID();
        int UpdateContactsIntoDB();
        /// <summary>
        /// The filter defaults to the empty string, so the state covers contacts under that filter.
        /// </summary>
        int DetermineHeaderCheckboxState(string filterText = "");
        void ContactCheckboxState(String strContactMDN, bool bIsSelected);
        /// <summary>
        /// Applies the header checkbox to the contacts under the given filter.
        /// </summary>
        void ContactsHeaderCheckBoxClicked(Boolean bIsChecked, string filterText = "");
        /// <summary>
        /// Retreiving the selected contacts
        /// </summary>
        /// <returns></returns>
        Dictionary<String, CContactParams> GetSelectedContacts();
        /// <summary>
        ///  used to Delete Specific grp name and its members.
        /// </summary>
        /// <param name="adhocParams"></param>
        /// <returns></returns>
        int DeleteAdhocGroupAndMembers(AdhocParams adhocParams);
        /// <summary>
        /// used to remove the those mdn's which are not in custom list.
        /// </summary>
        void RemoveDeletedContacts();
        /// <summary>
        /// to remove the deleted groups from groupgui.
        /// </summary>
        void RemoveDeletedGroups();
        /// <summary>
        /// used to rename the group Name when groupid is exist. ex.local group used for rename the local grp.
        /// </summary>
        /// <param name="dBGroupMessage"></param>
        void RenmaeGroup(CDBGroupMessage dBGroupMessage);
        /// <summary>
        /// used to update the modified Group members of local grp as well group.
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="groupMemberMessage"></param>
        void GroupMemberModified(String groupId, GroupMemberMessage groupMemberMessage);
        /// <summary>
        /// To retrieve the updated location of members to display on map.
        /// </summary>
        /// <param name="updatedPresenceListCount"></param>
        /// <param name="jsonMDNLocation"></param>
        void GetFleetMembersUpdatedLocation(ref int updatedPresenceListCount, ref String jsonMDNLocation);
        TrackContact GetLocationInformation(TrackParams trackParams);
        List<ContactNames> GetContactInformation();
        List<GroupDetails> GetGroupInformation();

        #region Map Coloring

        /// <summary>
        /// To get the group names lists with appropriate color to display in  Datagridview Color column
        /// </summary>
        /// <returns></returns>
        String GetMapColorSettingsFromDB();
        /// <summary>
        /// used to delete invalid local grp members having grpid not in local grp table.
        /// </summary>
         void DeleteInvalidLocalGrpMembers();

        /// <summary>
        /// used to recognize color when edit members for local grp.
        /// </summary>
        /// <param name="cDBContactMessage"></param>
        void UpdateLocalGroupMembers(CDBContactMessage cDBContactMessage);
        /// <summary>
        /// used to remove deleted local grp members
        /// </summary>
        /// <param name="cDBContactMessage"></param>
        void DeleteLocalGroupMembers(CDBContactMessage cDBContactMessage);
        LocalGroupResult AddMembersToLocalGrp(CDBAdhocInfoMessage cDBAdhocInfoMessage);
         void DeleteLocalGrpMembers(CDBAdhocInfoMessage cDBAdhocInfoMessage);
         /// <summary>
         /// isSelected defaults to true.
         /// </summary>
         List<CSelectedMember> GetLocalGroupMembers(CDBAdhocInfoMessage cDBAdhocInfoMessage, bool isSelected = true);
         void HandleLocalGrpRename(CDBAdhocInfoMessage cDBAdhocInfoMessage);
         bool IsUniqueGrpName(string groupName);
         void ZMQInitialize();

        /// <summary>
        /// To initialize the Map color list
        /// </summary>
        void PrepareMapColors();
        /// <summary>
        /// To retrieve the count of rows in the map colors datatable.
        /// </summary>
        /// <returns></returns>
        int MapsDataRetreiverCount();

        string GetMapColorSettings();
        /// <summary>
        /// To display the details of Map Color Datagridview
        /// </summary>
        /// <param name="nRowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="strColumnName"></param>
        /// <param name="strSortOrder"></param>
        /// <returns></returns>
        Object MapColorSettingsDataReteriver(int nRowIndex, int columnIndex, string strColumnName, bool strSortOrder);
        /// <summary>
        /// To update the color setting selected by user
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="groupColor"></param>
        /// <returns></returns>
        MapColorSettingsError UpdateMapColorSettingsInLocal(String groupId, Color groupColor);
        /// <summary>
        /// To reset the current map color settings to default
        /// </summary>
        /// <returns></returns>
        String ResetToDefaultMapColorSettings();
        /// <summary>
        /// To writes the current map color settings to DB
        /// </summary>
        /// <returns></returns>
        String UpdateAllMapColorSettingsToDB();
        /// <summary>
        /// To insert the newly added grp(via tgsc) id and its  map color to list ( not yet sync with ddb, just for showing color in dcata grid view)
        /// </summary>
        /// <param name="mapColorSettings"></param>
        void InsertIntoMapColorSettings(List<MapColorSettings> mapColorSettings);

        /// <summary>
        /// To updated group name if any rename happens
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="groupName"></param>
        void UpdateMapColorGroupRename(String groupId, String groupName);
       
        /// <summary>
        /// To delete the group from the map color settings which is going to be deleted 
        /// </summary>
        /// <param name="groupId"></param>
        void DeleteMapColorSetting(List<String> groupId);
        void ResetMapColorSettings();
        /// <summary>
        /// With no arguments, isSetAllToDefault is false and groupId is empty.
        /// </summary>
        void SetToDefault(Boolean isSetAllToDefault = false, String groupId = "");
        

        #endregion

        ArrayList GetLocalGroupMembersName(string localGroupID);
        ArrayList GetLocalGroupMembersMDN(string localGroupID);
        object DefaultColorSettingsDataReteriver(int nRowIndex, int columnIndex, string strColumnName, bool strSortOrder);
        int DefaultColorDataRetreiverCount();
        void StopProcessing();
        void UpdateBackupInfo(string id, string strBackupLocation, string version);
        void InsertOnDemandLocationMember(ODLReqParams onDemandLocationMember);
        void DeleteODLPeriodicMembers(List<string> onDemandLocationMembersMDN);
        void DeleteODLOnetimeMembers(List<string> onDemandLocationMembersMDN);
        List<string> RemoveDurationElapsedOnDemandMembers();
        List<ODLErrorCodeParams> GetOnDemandIntervalElapsedContacts();
        int GetOnDemandLocMembersCount(ODLReqType odReqType);
        void ClearAllOndemandMembers();
        string LastOndemandLocatedMembersInfo();
        List<string> GetNonProcessingODLList(List<string> mdnsList);
        /// <summary>
        /// Overload that also takes a rate in seconds.
        /// </summary>
        int GetOnDemandLocMembersCount(ODLReqType odReqType, int rateInSecs);
        void DeleteContactInfoFromOndemandDB(List<CDBContactMessage> tContactMessages);
        void UpdateOndemandStatusAndLocaltime(List<string> ondemandLocUpdateMDNs);
        void OnDemandValidateforActiveContacts();
        DataRow GetCallLog(long callIndex);
        string GetGroupMembers(long callID);
        /// <summary>
        /// removedFromMonitored defaults to false.
        /// </summary>
        void ModifyScanList(TGSGroupActions action, CDBMonitorGroupMessage monitorGroupDetals, bool removedFromMonitored = false);
        int AddAllTGSCLists(List<TgscList> allTgscLists);
        int AddNewTGScList(TgscList rcvdTgscList);
        int GetTGSCListCount();
        void DeleteTgscList(TgscList rcvdTgscList);
        int RemoveGroupGromTGScList(TgscList rcvdTgscList);
        void UpdateGroupInTGScList(TgscList rcvdTgscList);
        void AddGroupToTGSCList(TgscList rcvdTgscList);
        List<int> GetUsedPriorities();
        TgscList GetActiveTGSClistDetails();
        List<CDBMonitorGroupMessage> CompareTGScListForAddedGrps(TgscList rcvdTgscList);
        List<CDBMonitorGroupMessage> CompareTGScListForDeletedGrps(TgscList rcvdTgscList);
        List<CDBMonitorGroupMessage> CompareTGScListForUpdatedGrps(TgscList rcvdTgscList);
        void SetDispatcherID(int dispatcherID);
        int GetTGScGroupCount();
        int SetBroadcastGroups(List<BroadcastGroup> allBroadcastGroups);
        int AddBroadcastGroup(BroadcastGroup broadcastGroup);
        int RenameBroadcastGroup(BroadcastGroup broadcastGroup);
        int DeleteBroadcastGroup(BroadcastGroup broadcastGroup);
        void SelectUnselectBroadcastGroup(string groupID, bool isSelected);
        /// <summary>
        /// Sort direction is a bool here, not a string.
        /// </summary>
        Object BroadcastGroupDataRetriver(int nRowIndex, int nColumnIndex, bool isAscending, string strFilterText);
        int BroadcastGroupDataRetriverCount(string strFilterText);
        BroadcastGroup GetSelecctedBroadCastGroup();
        int GetBroadcastGroupCount();
        void ClearDeletedBroadcastGroups();
        string GetBroadcastGroupName(string groupID);
        BroadcastGroup GetBroadcastGroup(string groupID);
        string GetActiveSessionID(string strGroupID);
        int SaveBroadcastDeliveryReport(string sessionID, string report);
        bool IsDispatcherContact(string membermdn);
        int SetAuditParameters(AuditCommands command, string message);
        string GetGroupMemberName(string memberUri);
        CDBMonitorGroupMessage GetTGScGroupDetails(string groupID);
        int UpdateAlertsActionStatus(string peerMDN);
        int UpdateExpiredAlert();
        void UpdateRepeatCountValue();
        int UpdateMapSettings(NpgsqlCommand dbCommand);
        void UpdateBlinkStartTime(DateTime callTimeStamp);
        bool DeleteTGScListIfEmpty();
        bool DeleteGroupFromAllTGScLists(string groupID);
        bool IsLocalGroupAvailable(long groupID);
        bool IsContactAvailable(string contactMDN);
        void moveAlertsToUnattended();
        int InsertCallInfointoActiveCallList(string id, string name);
        int DeleteCallInfoFromActiveCallList(string id);
        int MarkActiveCallToDelete(string id);
        int UpdateContactGroupDeleteFlagToFalse(string id);
        int IsActiveCallMarkAsDeleted(string id);
        int DeleteGroupInfo(string groupID);
        int DeleteContact(string peerMDN);
        void DeleteContactFromOndemandDT(String peerMDN);


        int IsContactGroupInActiveCallList(string id);
        int GetActiveCallCount();
        int DeleteALlActiveCallRecords();
        void UpdateCampedInMonitoredGroups();

        /// <summary>
        /// Presence defaults to NONE when omitted.
        /// </summary>
        Object GetClientTypeImage(ClientType clientType, PresenceStatusStatus presence = PresenceStatusStatus.NONE);

        List<CDBContactMessage> GetExternalContacts(List<Object> mdn);
        /// <summary>
        /// intrnlCntctPrsnt is always assigned as an out value; isLocal defaults to false.
        /// </summary>
        List<string> GetExternalandInternalContactsFromGroups(List<Object> groupList, out bool intrnlCntctPrsnt, bool isLocal = false);
        ClientType GetClientType(string mdn);
        string GetGroupIdForCallSession(string session);
        List<string> GetDispatchersOnCall(List<string> participantList);
        int GetDispCountInGroup(string groupId);
        /// <summary>
        /// The mode defaults to None.
        /// </summary>
        int ValidaSelectedContacts(enumLocalGroupModes enumModes = enumLocalGroupModes.None);
        string GetAllContactsJSon();
        void UpdateCallJoinedorLeftNtfy(string sessionID, bool joinorLeft);
        bool HasDispJoinedGroupCall(String sessionId);
        void UpdateParticipantListReqDetails(ParticipantListReqDetails reqDetails);
        ParticipantListReqDetails GetParticipantListReqDetails(String sessionId);
        /// <summary>
        /// Takes the timeout as a Double and returns a list of strings.
        /// </summary>
        List<String> UpdateTimeOutOfParticipantReq(Double timeOut);

    }
}
