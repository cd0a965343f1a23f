/*
 * Integration tests of the DB layer against the shared PrivatePostgres fixture. The first test
 * instance builds one static layer, and every later instance reuses it, because xUnit creates a
 * new class instance per test. Tests either call the layer directly or post bodies on the
 * CDE_DATABASE queue, then read the tables through _pg.Scalar. Queued writes land later, so those
 * reads go through WaitForScalar. The nested loader, engine and heartbeat give the layer fixed
 * answers, such as dispatcher ID 1. Because all tests share one database, each test uses its own
 * MDNs, session IDs, group IDs and positions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.Threading;
using CommonInterfaceInfrastructure;
using DBLayerDLL;
using Dispatcher_Queue;
using DispatcherShared;
using DravaVel;
using Npgsql;
using EngineLayerDLL;
using HTTPClient;
using ModuleLoader;
using TCPClient;
using Xunit;

namespace Dispatcher.Tests.Db
{
    /// <summary>
    /// The DB layer (DBLayerDLL) as the module loader creates it: GetDBLayer, ZMQInitialize,
    /// InitializeDBLayer, StartProcessing with the UI's resource manager, on the tests' own
    /// DispatchConsoleUTF made by DbRestore. The loader here stands in for ModuleLoader and hands out
    /// only what the DB layer asks it for.
    /// </summary>
    [Collection("PrivatePostgres")]
    public class DbLayerTests
    {
        /// <summary>
        /// Static, so the layer and its queue processing are started once per test run. Rows
        /// written by one test stay visible to the others.
        /// </summary>
        private static IDBlayerInterafce _db;
        private readonly PrivatePostgres _pg;

        public DbLayerTests(PrivatePostgres pg)
        {
            _pg = pg;
            // The connection string is set before GetDBLayer so that the layer works on the
            // fixture's database. InitializeDBLayer must return 0 before StartProcessing runs.
            if (_db == null)
            {
                DBLayerConstantValue.m_strConnectionString = pg.ConnectionString;
                _db = CDBLayer.GetDBLayer();
                _db.ZMQInitialize();
                Assert.Equal(0, _db.InitializeDBLayer(new TestModuleLoader()));
                _db.StartProcessing(new ResourceManagerExt(SharedProperties.DefaultResourceFile));
            }
        }

        /// <summary>Posts a body on the DB queue the way the UI and the engine do.</summary>
        private static void PostOnDbQueue(CMessage body)
        {
            // Every body is sent with the audit command code, including the contact bodies used
            // for location data further down. A new queue wrapper is created for each send.
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.Label = "DBTransportMessage";
            message.QueueMessageFormat.AppSpecific = (int)Command.COMMAND_INSERT_AUDIT_INFO;
            message.QueueMessageFormat.Body = body;
            new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.CDE_DATABASE), false).SendMessage(message);
        }

        /// <summary>
        /// Polls every 100 ms for about 10 s until the query returns a value. On timeout it returns
        /// null, so the caller's equality check fails. A row whose selected column is NULL also
        /// keeps it polling.
        /// </summary>
        private object WaitForScalar(string sql)
        {
            Stopwatch watch = Stopwatch.StartNew();
            object value = _pg.Scalar(sql);
            while (value == null && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(100);
                value = _pg.Scalar(sql);
            }
            return value;
        }

        [Fact]
        public void AContactWrittenByTheEnginesCallIsStoredAndReadBack()
        {
            CDBContactMessage contact = new CDBContactMessage { m_strMDN = "919900000501", m_strName = "Dana", m_strPresenceStatus = "AVAILABLE", m_nDispatcherID = 1, m_IsActivated = 1 };

            _db.ModifyContactInfoAtDB(ref contact);

            Assert.Equal("Dana", _db.GetContactName("919900000501"));
            Assert.Equal("Dana", _pg.Scalar("SELECT \"DisplayName\" FROM \"ContactTable\" WHERE \"ContactMDN\" = '919900000501'"));
            // The search "dan" matches "Dana", so the filter ignores case. Column 6 of row 0
            // yields the MDN and column 1 yields an Image.
            Assert.Equal(1, _db.ContactsDataRetreiverCount("dan"));
            Assert.Equal("919900000501", _db.ContactsDataRetreiver(0, 6, "DisplayName", "ASC", "dan"));
            Assert.IsAssignableFrom<System.Drawing.Image>(_db.ContactsDataRetreiver(0, 1, "DisplayName", "ASC", "dan"));
        }

        [Fact]
        public void AGroupAndItsMemberWrittenByTheEnginesCallsAreReadBack()
        {
            CDBGroupMessage group = new CDBGroupMessage { m_strGroupID = "7001", m_strGroupName = "Harbour", m_strGroupMemberURI = "919900000502", m_strGroupMemberName = "Eve" };

            // For this new group the call returns 2. The member is then stored by a separate call
            // on the same message.
            Assert.Equal(2, _db.ModifyGroupInfoAtDB(ref group));
            _db.InsertGroupMemberInfoDB(ref group);

            Assert.Equal("Harbour", _db.GetGroupName("7001"));
            Assert.Equal("Eve", _db.GetGroupMemberName("919900000502"));
        }

        [Fact]
        public void AnAuditPostedOnTheDbQueueLandsInAuditWithItsActionsEventId()
        {
            // The Guid makes the message unique, so the lookup finds only this test's row.
            string text = "LOGIN AUDIT " + Guid.NewGuid();

            PostOnDbQueue(new CAuditDBMessage { m_nDispatcherID = 1, m_byteTimeStamp = DateTime.UtcNow, m_strActionStatus = "LOGIN", m_strMessage = text, m_strStatus = "" });

            // The action status "LOGIN" comes out as EventID 26.
            Assert.Equal(26, WaitForScalar("SELECT \"EventID\" FROM \"AUDIT\" WHERE \"Message\" = '" + text + "'"));
        }

        [Fact]
        public void AnAlertAndACallLogFromTheEnginesCallsLandInTheirTables()
        {
            DateTime now = DateTime.UtcNow;
            _db.ExecuteIPAMessage(new CIPADBMessage { m_nAlertType = (int)AlertTypes.IpaAlert, m_bIsIncoming = true, m_strPeerMDN = "919900000503", m_strPeerName = "Finn", m_nDispatcherID = 1, m_dtAlertTimeStamp = now });
            _db.InsertCallRecord(new CDBCallInfoMessage { m_nDispatcherID = 1, m_strSessionID = "700101", m_strPeerMDN = "919900000503", m_strPeerName = "Finn", m_nCallType = CallTypes.OneToOneCall, m_bIsIncoming = true, m_dtCallTimeStamp = now });

            Assert.Equal("Finn", _pg.Scalar("SELECT \"PeerName\" FROM \"Alerts\" WHERE \"PeerMDN\" = '919900000503'"));
            Assert.Equal("Finn", _pg.Scalar("SELECT \"PeerName\" FROM \"CallLogs\" WHERE \"SessionID\" = '700101'"));
        }

        [Fact]
        public void AMonitoredGroupKeepsItsSessionStateAndIsDeletedFromTheTable()
        {
            CDBMonitorGroupMessage group = new CDBMonitorGroupMessage { DispatcherID = 1, CDEGroupID = "7002", GroupDisplayName = "Depot", PositionIndex = 5, IsSessionActive = 1 };
            Assert.Equal(0, _db.InsertIntoMoniteredList(ref group));

            // The second update passes a null session ID. The fetch below still shows "700555", so
            // a null keeps the stored session while IsSessionActive becomes 0.
            Assert.Equal(0, _db.UpdateMonitoredListSessionStatus(5, 0, "700555"));
            Assert.Equal(0, _db.UpdateMonitoredListSessionStatus(5, 0, null));
            CDBMonitorGroupMessage fetched = new CDBMonitorGroupMessage();
            Assert.Equal(0, _db.FetchMonitoredGroupDetails(5, ref fetched));
            Assert.Equal("700555", fetched.ActiveSessionID);
            Assert.Equal(0, fetched.IsSessionActive);

            Assert.Equal(0, _db.DeleteFromMonitoredList(5));
            Assert.Equal(0L, _pg.Scalar("SELECT count(*) FROM \"MonitoredGroups\" WHERE \"PositionIndex\" = 5"));
            // Once the row is gone, both fetch and delete return -1 for position 5.
            Assert.Equal(-1, _db.FetchMonitoredGroupDetails(5, ref fetched));
            Assert.Equal(-1, _db.DeleteFromMonitoredList(5));
        }

        [Fact]
        public void UpdateAlertsStoresTheActionStatusOfTheSelectedAlerts()
        {
            _db.ExecuteIPAMessage(new CIPADBMessage { m_nAlertType = (int)AlertTypes.IpaAlert, m_bIsIncoming = true, m_strPeerMDN = "919900000504", m_strPeerName = "Gil", m_nDispatcherID = 1, m_dtAlertTimeStamp = DateTime.UtcNow });
            long alertId = (long)_pg.Scalar("SELECT \"AlertID\" FROM \"Alerts\" WHERE \"PeerMDN\" = '919900000504'");

            Assert.Equal(0, _db.UpdateAlerts(new List<long> { alertId }, (int)ActionStatus.Completed));

            Assert.Equal((int)ActionStatus.Completed, _pg.Scalar("SELECT \"ActionStatus\" FROM \"Alerts\" WHERE \"AlertID\" = " + alertId));
            // The single-ID overload returns -1 for an ID with no alert row.
            Assert.Equal(-1, _db.UpdateAlerts(12345L, (int)ActionStatus.Parked));
        }

        [Fact]
        public void EveryAlertTheAlertCountCountsIsRetrievedWithItsStatusIconExpiringAndExpiredToo()
        {
            foreach (string mdn in new[] { "919900000540", "919900000541" })
            {
                _db.ExecuteIPAMessage(new CIPADBMessage { m_nAlertType = (int)AlertTypes.IpaAlert, m_bIsIncoming = true, m_strPeerMDN = mdn, m_strPeerName = "Ola", m_nDispatcherID = 1, m_dtAlertTimeStamp = DateTime.UtcNow });
            }
            // One alert is set Expiring and the other Expired, so the loop below meets both
            // statuses.
            Assert.Equal(0, _db.UpdateAlerts(new List<long> { (long)_pg.Scalar("SELECT \"AlertID\" FROM \"Alerts\" WHERE \"PeerMDN\" = '919900000540'") }, (int)ActionStatus.Expiring));
            Assert.Equal(0, _db.UpdateAlerts(new List<long> { (long)_pg.Scalar("SELECT \"AlertID\" FROM \"Alerts\" WHERE \"PeerMDN\" = '919900000541'") }, (int)ActionStatus.Expired));

            int count = _db.AlertsDataRetreiverCount();

            // Every row index the count reports, from 0 to count-1, must yield an Image from
            // column 2. A count of 0 would pass vacuously.
            Assert.All(Enumerable.Range(0, count), row => Assert.IsAssignableFrom<System.Drawing.Image>(_db.AlertsDataReteriver(row, 2, "AlertID", "ASC")));
        }

        [Fact]
        public void ACallToAPeerMarksItsAlertAttendedBesideAMissedAdhocCallAlertWithoutPeer()
        {
            // As the engine stores a missed ad hoc (dispatcher) call: its alert row gets no PeerMDN.
            _db.InsertCallNotification(new CDBCallNotificationMessage { m_nDispatcherID = 1, m_strSessionID = "700301", m_strPeerName = "Mo", m_strPeerMDN = "919900000530", m_nCallType = (int)CallTypes.AdhocCall, m_IsIncoming = true, m_IsReqToGenerateMCA = true, m_dtCallTimeStamp = DateTime.UtcNow });
            // The missed ad hoc call notification adds an alert with no PeerMDN, and the count
            // checks that exactly one such row exists. UpdateAlertsActionStatus must then succeed
            // beside that row.
            _db.ExecuteIPAMessage(new CIPADBMessage { m_nAlertType = (int)AlertTypes.IpaAlert, m_bIsIncoming = true, m_strPeerMDN = "919900000531", m_strPeerName = "Ned", m_nDispatcherID = 1, m_dtAlertTimeStamp = DateTime.UtcNow });
            Assert.Equal(1L, _pg.Scalar("SELECT count(*) FROM \"Alerts\" WHERE \"PeerMDN\" IS NULL"));

            Assert.Equal(0, _db.UpdateAlertsActionStatus("919900000531"));
            Assert.Equal((int)ActionStatus.Attended, _pg.Scalar("SELECT \"ActionStatus\" FROM \"Alerts\" WHERE \"PeerMDN\" = '919900000531'"));
        }

        [Fact]
        public void AnOldGpsFixIsReportedOnceAsExpired()
        {
            CDBContactMessage contact = new CDBContactMessage { m_strMDN = "919900000505", m_strName = "Hal", m_strPresenceStatus = "AVAILABLE", m_nDispatcherID = 1, m_IsActivated = 1 };
            // The contact is stored first. The fix is then posted on the queue, and it is an hour
            // old.
            _db.ModifyContactInfoAtDB(ref contact);
            contact.m_strLAT = "12.97";
            contact.m_strLONG = "77.59";
            contact.m_nGPSStatus = (int)LocationTypes.GPS;
            contact.m_dtDateTime = DateTime.UtcNow.AddHours(-1);
            PostOnDbQueue(contact);
            Assert.Equal("12.97", WaitForScalar("SELECT \"LATITUDE\" FROM \"LocationData\" WHERE \"ContactMDN\" = '919900000505'"));

            // The first call lists the MDN and the second returns null, so each expiry is reported
            // once.
            Assert.Contains("919900000505", _db.GetGPSExpiredMDNs());
            Assert.Null(_db.GetGPSExpiredMDNs());
        }

        [Fact]
        public void ACellOnlyUpdateWithUnchangedPresenceLandsInLocationDataUnderTheContactsName()
        {
            CDBContactMessage contact = new CDBContactMessage { m_strMDN = "919900000509", m_strName = "Lee", m_strPresenceStatus = "AVAILABLE", m_nDispatcherID = 1, m_IsActivated = 1 };
            _db.ModifyContactInfoAtDB(ref contact);

            // As the engine posts a cell fix: no name, no coordinates, presence as before.
            PostOnDbQueue(new CDBContactMessage { m_strMDN = "919900000509", m_strPresenceStatus = "AVAILABLE", m_nDispatcherID = 1, m_strLAT = "", m_strLONG = "", m_nMCC = 404, m_nMNC = 45, m_nLAC = 1234, m_nCellID = 5678, m_dtDateTime = DateTime.UtcNow });

            Assert.Equal("Lee", WaitForScalar("SELECT \"ContactDisplayName\" FROM \"LocationData\" WHERE \"ContactMDN\" = '919900000509' AND \"CellID\" = 5678"));
        }

        [Fact]
        public void APeriodicLocationRequestIsStoredAndAOneTimeRequestIsKeptInMemoryOnly()
        {
            _db.InsertOnDemandLocationMember(new ODLReqParams { MDNS = new List<string> { "919900000510" }, reqType = MapOnDemandReqType.Periodic, Duration = 300, Interval = 30 });
            _db.InsertOnDemandLocationMember(new ODLReqParams { MDNS = new List<string> { "919900000511" }, reqType = MapOnDemandReqType.Onetime });

            // The periodic request is stored as Type 2 with its Duration of 300. The one-time
            // request leaves no row, yet each count below is 1.
            Assert.Equal(300, _pg.Scalar("SELECT \"Duration\" FROM \"OnDemandLocationMembers\" WHERE \"PeerMDN\" = '919900000510' AND \"Type\" = 2"));
            Assert.Equal(0L, _pg.Scalar("SELECT count(*) FROM \"OnDemandLocationMembers\" WHERE \"PeerMDN\" = '919900000511'"));
            // As the map and settings pages count them before a new request.
            Assert.Equal(1, _db.GetOnDemandLocMembersCount(ODLReqType.ONETIME));
            Assert.Equal(1, _db.GetOnDemandLocMembersCount(ODLReqType.PERIODIC));
        }

        [Fact]
        public void ContactsRemovedTogetherLoseOnlyTheirOwnPeriodicLocationRequests()
        {
            // The second number stands inside the first, whose request stays.
            _db.InsertOnDemandLocationMember(new ODLReqParams { MDNS = new List<string> { "919900000520", "9900000520", "919900000521" }, reqType = MapOnDemandReqType.Periodic, Duration = 300, Interval = 30 });

            // As the engine deletes the contacts the server removed: one call for all of them.
            _db.DeleteContactInfoFromOndemandDB(new List<CDBContactMessage> { new CDBContactMessage { m_strMDN = "9900000520" }, new CDBContactMessage { m_strMDN = "919900000521" } });

            // The LIKE pattern matches all three numbers, since "_" stands for one final digit.
            // Only 919900000520 must survive.
            Assert.Equal("919900000520", _pg.Scalar("SELECT string_agg(\"PeerMDN\", ',') FROM \"OnDemandLocationMembers\" WHERE \"PeerMDN\" LIKE '%990000052_'"));
            // Removes the last periodic member, so the PERIODIC count asserted in the
            // location-request test sees only its own member.
            _db.DeleteContactInfoFromOndemandDB(new List<CDBContactMessage> { new CDBContactMessage { m_strMDN = "919900000520" } });
        }

        [Fact]
        public void ATrackListsItsPointsInTimeOrderAcrossTheYearEnd()
        {
            // The two points fall at 23:00 on 31 December and 01:00 on 1 January. Latitude carries
            // the year so the order can be read back.
            foreach (DateTime time in new[] { new DateTime(2026, 12, 31, 23, 0, 0), new DateTime(2027, 1, 1, 1, 0, 0) })
            {
                PostOnDbQueue(new CDBContactMessage { m_strMDN = "919900000508", m_strName = "Kim", m_strPresenceStatus = "AVAILABLE", m_nDispatcherID = 1, m_strLAT = time.Year.ToString(), m_strLONG = "77.59", m_dtDateTime = time });
            }
            // Waits only for the later point. The returned value is not used.
            WaitForScalar("SELECT 1 FROM \"LocationData\" WHERE \"ContactMDN\" = '919900000508' AND \"LATITUDE\" = '2027'");

            TrackContact track = _db.GetLocationInformation(new TrackParams { MDN = "919900000508" });

            // The expected order follows the full timestamp. A sort that ignored the year would
            // put the January point first.
            Assert.Equal(new[] { "2026", "2027" }, track.ContactCoorinates.Select(point => point.Latitude).ToArray());
        }

        [Fact]
        public void ACallAlertPastTheBlinkTimeExpiresUnlessItsGroupIsInACall()
        {
            DateTime old = DateTime.UtcNow.AddMinutes(-30);
            _db.InsertCallNotification(new CDBCallNotificationMessage { m_nDispatcherID = 1, m_strSessionID = "700201", m_strGroupID = "7003", m_strPeerName = "Ida", m_strPeerMDN = "919900000506", m_nCallType = (int)CallTypes.PreArrangedCall, m_dtCallTimeStamp = old });
            _db.InsertCallNotification(new CDBCallNotificationMessage { m_nDispatcherID = 1, m_strSessionID = "700202", m_strGroupID = "7004", m_strPeerName = "Jo", m_strPeerMDN = "919900000507", m_nCallType = (int)CallTypes.PreArrangedCall, m_dtCallTimeStamp = old.AddSeconds(1) });
            System.Collections.ArrayList monitored = new System.Collections.ArrayList();
            System.Collections.ArrayList others = new System.Collections.ArrayList();

            // Group 7004 is passed in the list of groups in a call. So only 700201, in group 7003,
            // lands in others and is marked expired in CallNotifications.
            _db.UpdateCallAlertExpiry(ref monitored, ref others, new List<string> { "7004" }, BlinkExpiryTypes.Timeout);

            Assert.Contains("700201", others.ToArray());
            Assert.DoesNotContain("700202", others.ToArray());
            Assert.Equal(true, _pg.Scalar("SELECT \"IsExpired\" FROM \"CallNotifications\" WHERE \"SessionID\" = '700201'"));
        }

        [Fact]
        public void TheMapViewIsSavedForTheDispatcher()
        {
            int dispatcherId = _db.GetDispatcherID();
            // The one-time command is filled with SetParams, run by UpdateMapSettings and then
            // released with DestroyOneTimeCommand.
            NpgsqlCommand command = _db.GetOneTimeCommand(_db.GetOneTimeQuery(QueryID.UPDATE_MAP_SETTINGS));
            _db.SetParams(command, "@LastMapCenterLat", "12.97");
            _db.SetParams(command, "@LastMapCenteLong", "77.59");
            _db.SetParams(command, "@LastMapZoom", 9);
            _db.SetParams(command, "@DispatcherID", dispatcherId);

            Assert.Equal(0, _db.UpdateMapSettings(command));
            _db.DestroyOneTimeCommand(command);

            Assert.Equal(9, _pg.Scalar("SELECT \"LastMapZoom\" FROM \"DispatcherInfo\" WHERE \"DispatcherID\" = " + dispatcherId));
        }

        [Fact]
        public void SetAllToDefaultGivesGroupsTheDefaultGroupsColourAndKeepsTheThreeDefaults()
        {
            CDBGroupMessage group = new CDBGroupMessage { m_strGroupID = "7005", m_strGroupName = "Quay" };
            _db.ModifyGroupInfoAtDB(ref group);
            _db.PrepareMapColors();
            // Red is set only in the layer's local colors. SetToDefault(true, "") then resets all
            // of them, and UpdateAllMapColorSettingsToDB writes them out.
            _db.UpdateMapColorSettingsInLocal("7005", System.Drawing.Color.Red);

            // As the settings page's "set all to default", then Apply.
            _db.SetToDefault(true, "");
            _db.UpdateAllMapColorSettingsToDB();

            // The shipped defaults (DispatcherLocal.config): groups blue, contacts green, common members orange.
            Assert.Equal("7005=255,0,0,255 DefaultCommonMemberColor=255,255,140,0 DefaultContactsColor=255,0,128,0 DefaultGroupsColor=255,0,0,255",
                _pg.Scalar("SELECT string_agg(\"Id\" || '=' || \"Color\", ' ' ORDER BY \"Id\") FROM \"MapColorSettings\" WHERE \"Id\" = '7005' OR \"Id\" LIKE 'Default%'"));
        }

        [Fact]
        public void TheAuditLogShowsOperationEventsOfTheTypeTheFilterPicks()
        {
            // Three rows share the message "filter probe" and carry EventIDs 41, 42 and 26. The
            // description filter therefore selects exactly these rows.
            _pg.Scalar("INSERT INTO \"AUDIT\"(\"AuditID\", \"EventID\", \"Timestamp\", \"Message\") VALUES (9001, 41, now(), 'filter probe'), (9002, 42, now(), 'filter probe'), (9003, 26, now(), 'filter probe')");
            // Joins each row's EventID, adding "+image" when the ActionName cell holds an Image.
            // Any shows 41 and 42 but not 26, and ServerOperation shows only 42.
            Func<AuditTypes, string> shown = type => string.Join(",", _db.GetTableValues(new AuditLogsFilterParams { AuditType = type, Description = "filter probe", SortColumn = "AuditID", IsDescending = false })
                .AsEnumerable().Select(row => row["EventID"] + (row["ActionName"] is System.Drawing.Image ? "+image" : "")));

            // As the log filter's type list sets it: all (the three operation kinds), then server operations.
            Assert.Equal("41+image,42+image", shown(AuditTypes.Any));
            Assert.Equal("42+image", shown(AuditTypes.ServerOperation));
        }

        [Fact]
        public void TheDispatchersProfileAndPresenceAreSavedAsTheEngineWritesThem()
        {
            int dispatcherId = _db.GetDispatcherID();
            NpgsqlCommand command = _db.GetOneTimeCommand(_db.GetOneTimeQuery(QueryID.UPDATE_SELF_PRESENCE));
            // Parameters are added straight to the Npgsql command instead of through SetParams.
            // QueryType.INSERT then runs the UPDATE_SELF_PRESENCE query.
            command.Parameters.AddWithValue("@DispatcherID", dispatcherId);
            command.Parameters.AddWithValue("@DispatcherMDN", "919900000100");
            command.Parameters.AddWithValue("@DispatcherDisplayName", "Dispatcher One");
            command.Parameters.AddWithValue("@PresenceStatus", "AVAILABLE");

            _db.ExecuteOneTimeCommand(command, QueryType.INSERT);
            _db.DestroyOneTimeCommand(command);

            Assert.Equal("919900000100|AVAILABLE", _pg.Scalar("SELECT \"DispatcherMDN\" || '|' || \"PresenceStatus\" FROM \"DispatcherInfo\" WHERE \"DispatcherID\" = " + dispatcherId));
        }

        [Fact]
        public void AChangedSettingIsStoredAndAuditedThroughTheDbQueue()
        {
            // The update returns 0, and GetParamValue then reads the new value. The setting's
            // audit goes through the DB queue, so its EventID 11 row is polled for.
            Assert.Equal(0, _db.UpdateParamValues("MAPLANGUAGE", "fr-FR"));

            Assert.Equal("fr-FR", _db.GetParamValue("MAPLANGUAGE").ToString());
            Assert.Equal("fr-FR", _pg.Scalar("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = 'MAPLANGUAGE'"));
            Assert.Equal(11, WaitForScalar("SELECT \"EventID\" FROM \"AUDIT\" WHERE \"Message\" = 'MAPLANGUAGE VALUE CHANGED'"));
        }

        [Fact]
        public void GetParamValueReturnsTheSeededSetting()
        {
            Assert.Equal("13", _db.GetParamValue("TOTALTLVSIZE").ToString());
        }

        /// <summary>
        /// A loader that only answers what the layer asks for. GetDBInterface returns the shared
        /// _db, and the engine and heartbeat are fresh stubs on each call. Audit text and phone
        /// numbers come back unchanged, and the other members return 0, false, null or an empty
        /// list, or do nothing.
        /// </summary>
        private class TestModuleLoader : IModuleLoader
        {
            /// <summary>
            /// Stays empty, because PopulateAuditDetails does nothing.
            /// </summary>
            private readonly Dictionary<AuditCommands, AuditDetails> _auditDetails = new Dictionary<AuditCommands, AuditDetails>();
            public int LoadModules() { return 0; }
            public void LoadLogger() { }
            public int InitializeModuleLoader(IUIInterface intfUIInterface) { return 0; }
            public int StartProcessing(ResourceManager tResourceManager) { return 0; }
            public void StartMapServiceCheckTimer() { }
            public void StopMapServiceCheckTimer() { }
            public void StartNetworkDownTimer() { }
            public void StopNetworkDownTimer() { }
            public void StartTransportTimer() { }
            public void StopTransportTimer() { }
            public int UnInitializeModuleLoader() { return 0; }
            public bool CanContinueOnTimeOut(Command command) { return false; }
            public void StopCommandTimer(Command command) { }
            public void StartCommandTimer(Command command, bool isGenericTimeOut = true) { }
            public void PostToIPC(Disp_QueueMessage ipcMessage) { }
            public IUIInterface GetUIInterface() { return null; }
            public IDBlayerInterafce GetDBInterface() { return _db; }
            public ITCPClientInterface GetTCPInterface() { return null; }
            public IEngineLayerInterface GetEngineInterface() { return new TestEngine(); }
            public IHTTPClientInterface GetHTTPInterface() { return null; }
            public IHBInterface GetHeartBeatInterface() { return new TestHeartBeat(); }
            public string GetAuditString(string moduleName, AuditType auditType, Direction direction, string message) { return message; }
            public string DisplayPhoneNumberNormalization(string mdn, bool isDispatcherMDN = false) { return mdn; }
            public void SetDispatcherDialPlanInformation(string countryCode, string intDialCode, string natDialCode) { }
            public void ResetExpiryTimer(TimerInfo timerInfo) { }
            public void PopulateAuditDetails(ResourceManager resourceFile = null) { }
            public Dictionary<AuditCommands, AuditDetails> GetAuditDetails() { return _auditDetails; }
            public List<ClientType> GetUnLocatableClients() { return new List<ClientType>(); }
        }

        private class TestEngine : IEngineLayerInterface
        {
            public int InitilaizeEngineLayer(IModuleLoader intfModuleHandler) { return 0; }
            public int UninitializeEngineLayer() { return 0; }
            public int StartProcessing() { return 0; }
            /// <summary>
            /// Returns 1, the same dispatcher ID the tests put in their messages.
            /// </summary>
            public int GetDispatcherID() { return 1; }
            public string GetDispatcherName() { return "Dispatcher"; }
            public string GetDispatcherMDN { get; set; }
            public string GetRecordingPath() { return string.Empty; }
            public int GetMaxAdhocGroupSize() { return 8; }
            public void InitializeZMQ() { }
            public NetworkStatus CurrentNetworkStatus { get; set; }
        }

        /// <summary>
        /// Every member returns 0 or does nothing. Registered threads are not monitored.
        /// </summary>
        private class TestHeartBeat : IHBInterface
        {
            public int InitalizeHBInterface(IModuleLoader intfModuleHandler) { return 0; }
            public int UnInitializeHBInterface() { return 0; }
            public int StartProcessing() { return 0; }
            public void RegisterThread(ThreadMonitor threadMonitor) { }
            public void ZMQInitialization() { }
        }
    }
}
