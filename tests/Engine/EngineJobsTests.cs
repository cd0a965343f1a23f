/*
 * Runs the engine's jobs as xunit facts over one ConsoleFixture, which xunit builds once for the
 * class, so every test works through the same session. Each test posts commands to that session
 * and blocks in Expect for the UI event and status code the engine answers with. LogIn chains
 * Initialize, the login post, the login confirmation and the register notification, so most tests
 * start from a logged-in engine; the activation test stops after Initialize. The call tests share
 * CallConnected and EndCall, which tie the 202, 200 and 700 call responses together by call ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using ModuleLoader;
using Xunit;

namespace Dispatcher.Tests.Engine
{
    /// <summary>
    /// The engine's jobs against the PTT server stand-in, through the module loader's wiring, each
    /// checked by the UI event the console waits for. The licence check comes first: the server
    /// side reports "not activated" and refuses every key. The other jobs begin behind it, as the
    /// console goes on after activation: with the commands it then posts (login, sync, ...).
    /// </summary>
    public class EngineJobsTests : IClassFixture<ConsoleFixture>
    {
        /// <summary>
        /// Numbers used as contact MDNs and a group ID; Carol is the MDN the IPA theory expects the
        /// server to refuse, and Patrol is the group whose name and members the sync and group-call
        /// tests read back.
        /// </summary>
        private const string Alice = "919900000001", Bob = "919900000002", Carol = "919900000003", Patrol = "1001";
        private readonly ConsoleFixture _console;
        private readonly ConsoleSession _session;

        public EngineJobsTests(ConsoleFixture console)
        {
            _console = console;
            // Taken once from the fixture, so all tests in the class post and wait on this one
            // session.
            _session = console.Session;
        }

        /// <summary>
        /// Waits through the session for an event of the given kind with the given codes and fails
        /// the test on null; the message joins the codes with slashes, e.g.
        /// "UI_CDE_INITIALIZATION_RESPONSE 200/412 did not reach the UI". No codes are passed for
        /// events such as ECMD_REGISTER_NOTIFY and INCOMING_CALL.
        /// </summary>
        private CUIEvent Expect(UINotificationEvent kind, params string[] codes)
        {
            CUIEvent uiEvent = _session.WaitFor(kind, codes);
            Assert.True(uiEvent != null, kind + " " + string.Join("/", codes) + " did not reach the UI");
            return uiEvent;
        }

        private void Initialize()
        {
            // 412 = already initialized (an earlier test did it), which the engine takes as success.
            _session.Post(Command.CMD_MM_INIT_RESP, "11");
            Expect(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, "200", "412");
        }

        private void LogIn()
        {
            // Login is only posted after initialization has been answered, as the console does.
            Initialize();
            _session.Post(Command.CMD_MM_LOGIN_TRANS, "");
            // The login confirmation is expected before the register notification; both must
            // arrive before LogIn returns.
            Expect(UINotificationEvent.UI_LOGIN_CNF, "200");
            Expect(UINotificationEvent.ECMD_REGISTER_NOTIFY);
        }

        private string CallConnected()
        {
            // The 202 response supplies the call ID; the following 200 must carry that same ID and
            // the CONNECTED status, and the ID is returned for the floor and end steps.
            string callId = Expect(UINotificationEvent.CALL_RESPONSE, "202").m_strCallID;
            CUIEvent connected = Expect(UINotificationEvent.CALL_RESPONSE, "200");
            Assert.Equal(callId, connected.m_strCallID);
            Assert.Equal("CONNECTED", connected.m_strCallStatus);
            return callId;
        }

        private void EndCall(string callId)
        {
            // Ending is requested by call ID, and the 700 response must name the same call.
            _session.Post(Command.COMMAND_USER_END_CALL_REQUEST, callId);
            Assert.Equal(callId, Expect(UINotificationEvent.CALL_RESPONSE, "700").m_strCallID);
        }

        [Fact]
        public void ConsoleIsNotActivatedAndAnActivationKeyIsRefused()
        {
            Initialize();
            // Subscription status is asked for only after initialization.
            _session.Post(Command.CMD_MM_SUBSCRIPTION_STATUS, "");
            Assert.Equal("NOT_CONFIGURED", Expect(UINotificationEvent.REGISTER, "200").m_strStatusString);

            _session.Post(Command.CMD_MM_SEND_ACTIVATION, "ABCD-1234-EFGH");
            // The key is first answered with 202, then refused with 412, in that order.
            Expect(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "202");
            Expect(UINotificationEvent.RECEIVE_ACTIVATION_COMPLETE, "412");
        }

        [Fact]
        public void LoginSyncsContactsAndGroupsIntoTheDatabase()
        {
            LogIn();
            _session.Post(Command.CMD_GET_CONTACT_DETAILS, "");
            // The JSON the UI receives must contain the contact's name.
            Assert.Contains("Alice", Expect(UINotificationEvent.UI_CONTACTS_RESPONSE_SUCCESS, "200").m_strJSONString);
            _session.Post(Command.CMD_GET_GROUP_DETAILS, "");
            Assert.Contains("Patrol", Expect(UINotificationEvent.UI_GROUP_GET_RESPONSE_SUCCESS, "200").m_strJSONString);
            _session.Post(Command.GETGROUPDETAILS, Patrol);
            // Fetching the members of Patrol completes the group sync before the database is read.
            Expect(UINotificationEvent.UI_GROUP_MEMBER_GET_RESPONSE_SUCCESS, "200");

            // Reads ContactTable directly by Bob's MDN, so the test checks what sync stored in the
            // database and not only what reached the UI.
            Assert.Equal("Bob Rescue", _console.Db.Scalar("SELECT \"DisplayName\" FROM \"ContactTable\" WHERE \"ContactMDN\" = '" + Bob + "'"));
            Assert.Equal("Patrol", _session.GroupName(Patrol));
        }

        [Fact]
        public void OneToOneCallTakesAndReleasesTheFloorAndEnds()
        {
            LogIn();
            _session.Post(Command.CSS_START_CALL_REQUEST, new CEngineLayerMessage { m_strMDN = Alice, m_strName = "Alice" });
            string callId = CallConnected();

            // Floor requests use the ID from CallConnected; GRANTED must come back before the
            // release is posted, and the release must bring IDLE.
            _session.Post(Command.COMMAND_FLOOR_TAKEN_REQUEST, callId);
            Assert.Equal("GRANTED", Expect(UINotificationEvent.CALL_FLOOR, "200").m_strFloorStatus);
            _session.Post(Command.COMMAND_FLOOR_RELEASED_REQUEST, callId);
            Assert.Equal("IDLE", Expect(UINotificationEvent.CALL_FLOOR, "200").m_strFloorStatus);
            EndCall(callId);
        }

        [Fact]
        public void GroupCallConnectsAndEnds()
        {
            LogIn();
            // The members must be fetched first, because the call request's terminating list comes
            // from MembersOf(Patrol).
            _session.Post(Command.GETGROUPDETAILS, Patrol);
            Expect(UINotificationEvent.UI_GROUP_MEMBER_GET_RESPONSE_SUCCESS, "200");
            // As the UI builds it: the group's members from the DB layer as the terminating list.
            _session.Post(Command.COMMAND_USER_GROUP_CALL_REQUEST, new CEngineLayerMessage
            {
                m_strGroupID = Patrol, m_strGroupName = "Patrol", m_arrayTerminatingMDNS = _session.MembersOf(Patrol), m_arrayTerminatingName = new ArrayList { "Patrol" }
            });
            // A group call is answered with the same 202-then-200 sequence as a one-to-one call,
            // then ended by its ID.
            EndCall(CallConnected());
        }

        [Fact]
        public void IncomingCallFromTheServerReachesTheUI()
        {
            LogIn();
            // The server command's reply must start with the same "call " text that was sent.
            Assert.StartsWith("call ", _console.Server("call " + Alice));
            Assert.Equal(Alice, Expect(UINotificationEvent.INCOMING_CALL).m_strContactMDN);
        }

        [Theory]
        [InlineData(Alice, "200")]
        [InlineData(Carol, "400")]  // offline: the server refuses it
        public void InstantPersonalAlertReportsWhetherItWasDelivered(string mdn, string code)
        {
            LogIn();
            // The MDN is appended straight after the fixed text with no separator, e.g.
            // "Contact|IPA DETAILS919900000001" for Alice.
            _session.Post(Command.DISPATCHER_IPA, "Contact|IPA DETAILS" + mdn);
            // The response code comes from the inline data (200 for Alice, 400 for Carol), and the
            // event must carry the MDN that was alerted.
            Assert.Equal(mdn, Expect(UINotificationEvent.IPA_HTTP_RESP_NOTIFY, code).m_strContactMDN);
        }

        [Fact]
        public void OnDemandLocationRequestIsAnswered()
        {
            LogIn();
            // A one-time start request for Alice alone, serialized to JSON and posted as a string.
            ODLReqParams request = new ODLReqParams { reqParam = MapOnDemandReqParams.Start, reqType = MapOnDemandReqType.Onetime, MDNS = new List<string> { Alice } };
            _session.Post(Command.ODLREQ, new JavaScriptSerializer().Serialize(request));
            Assert.Contains(Alice, Expect(UINotificationEvent.ODL_RETRIVE_NOTIFY, "200").m_strJSONString);
        }

        [Fact]
        public void CellOnlyPresenceChangeComesBackWithCoordinates()
        {
            LogIn();
            _console.Server("presence " + Bob + " AVAILABLE");
            // The server's presence change alone, with no command from the session, must bring a
            // map-check response.
            string located = Expect(UINotificationEvent.UI_HTTP_MAP_CHECK_RESPONSE_RCVD, "200").m_strJSONString;
            Assert.Contains(Bob, located);
            Assert.Contains("12.9352", located);
        }

        [Fact]
        public void ScanListCountReachesTheUI()
        {
            LogIn();
            _session.Post(Command.COMMAND_GET_NUMBER_OF_TGSC_LIST_REQ, "");
            // The event is cast to TGSEvent to read the list count, which must be exactly 1.
            Assert.Equal(1, ((TGSEvent)Expect(UINotificationEvent.TGSC_MODE_GET_NUM_OF_TGSC_LISTS_RESPONSE_RECEIVED, "200")).TGScListCount);
        }

        [Fact]
        public void ScanListPriorityChangeIsAnsweredAsAnUpdate()
        {
            LogIn();
            // As the monitored groups view changes a priority in the active scan list.
            _session.Post(Command.CMD_ALL_TGSC_LIST_DETAILS, "");
            // The full scan list is fetched before the update, as the monitored groups view has it
            // loaded when a priority changes.
            Expect(UINotificationEvent.TGSC_MODE_GET_ALL_TGSC_LIST_RESPONSE_RECEIVED, "200");
            // Priority 2 is set for the entry at position 1; the answer is the 202 update
            // notification.
            _session.Post(Command.TGSaENGINEREQTGSUpdate, new CEngineLayerTGSMessage { PositionIndex = 1, Priority = 2 });
            Expect(UINotificationEvent.TGSC_MODE_UPDATE_GROUP_TO_TGSC_LIST_NOTIFICATION_RECEIVED, "202");
        }

        [Fact]
        public void LogoutIsConfirmed()
        {
            LogIn();
            _session.Post(Command.NOTIFY_LOGOUT, "");
            // The logout confirmation must arrive with 200.
            Expect(UINotificationEvent.UI_LOGOUT_CNF, "200");
        }
    }
}
