// Stand-in for the PTT server side ("CDE wrapper"): the protocol and the server's state. Written from the
// console's own code (TCPClient framing, XMLParser messages, EngineLayerDLL handlers), not
// from the real server. Frame = 13-byte header (payload size big-endian at bytes 9..12) + UTF-8 XML
// <kn_poc_dispatcher>; requests are routed on header/msg-type and answered with their txn-id. Users,
// groups and limits come from the data file; presence, calls, floor, recordings and IPAs live in memory.
// The subscription status is always NOT_CONFIGURED and every activation key is refused: the console's
// activation check stays in force.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace CDEWrapper
{
    public class PttServer
    {
        private class User { public string Uri, Name, Presence; public XElement Data; }
        private class Group { public string Id, Name, AttrType; public List<string> Members; public XElement Data; }
        private class Session { public NetworkStream Stream; public bool Initialized, LoggedIn; }
        private class Call
        {
            public int Id; public string SessionId, Key, Type, GroupId, Talker; public List<string> Uris;
            public Session Owner; public bool Remote; public DateTime Connected; public DateTime? RecordStart; public string RecordPath;
        }

        private readonly object _sync = new object();
        private readonly XElement _dispatcher, _odl;
        private readonly Dictionary<string, User> _users;
        private readonly Dictionary<string, Group> _groups;
        private readonly Dictionary<int, Call> _calls = new Dictionary<int, Call>();
        private readonly List<Session> _sessions = new List<Session>();
        private readonly Dictionary<string, Timer> _odlTimers = new Dictionary<string, Timer>();
        private string _clientCapabilities;
        private int _lastId = 100;
        private int _tgscMode;      // talk-group scan mode: 0 off, 1 on

        public PttServer(XElement data)
        {
            _dispatcher = data.Element("dispatcher");
            _odl = data.Element("odl");
            _clientCapabilities = D("capabilities");
            _users = data.Elements("user").Select(u => new User { Uri = (string)u.Attribute("uri"), Name = (string)u.Attribute("name"), Presence = (string)u.Attribute("presence"), Data = u }).ToDictionary(u => u.Uri);
            _groups = data.Elements("group").Select(g => new Group
            {
                Id = (string)g.Attribute("id"), Name = (string)g.Attribute("name"), AttrType = (string)g.Attribute("group-attr-type"), Data = g,
                Members = ((string)g.Attribute("members") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(_users.ContainsKey).ToList()
            }).ToDictionary(g => g.Id);
        }

        public void Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Session session = new Session { Stream = client.GetStream() };
                    lock (_sync) _sessions.Add(session);
                    new Thread(() => Serve(session, client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Line commands from a control connection, one answer line each.</summary>
        public void ServeControl(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                    string line;
                    while ((line = reader.ReadLine()) != null) writer.WriteLine(Execute(line));
                }
            }
        }

        private void Serve(Session s, TcpClient client)
        {
            byte[] header = new byte[13];
            try
            {
                while (ReadAll(s.Stream, header))
                {
                    byte[] payload = new byte[header[9] << 24 | header[10] << 16 | header[11] << 8 | header[12]];
                    if (!ReadAll(s.Stream, payload)) break;
                    XElement message;
                    try { message = XElement.Parse(Encoding.UTF8.GetString(payload).TrimStart('\uFEFF')); }
                    catch (System.Xml.XmlException e) { Console.WriteLine("<- unreadable message: " + e.Message); continue; }
                    lock (_sync) Handle(s, message);
                }
            }
            catch (IOException) { }
            lock (_sync)
            {
                _sessions.Remove(s);
                DropCalls(s);
            }
            client.Close();
        }

        private static bool ReadAll(NetworkStream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
            }
            return true;
        }

        private void Handle(Session s, XElement m)
        {
            XElement header = m.Element("header") ?? new XElement("header");
            string type = (string)header.Element("msg-type") ?? "", txn = (string)header.Element("txn-id");
            XElement body = m.Element("body") ?? new XElement("body");
            Console.WriteLine("<- " + type + " " + txn);
            string[] needLogin = { "get_all_contacts_req", "get_all_groups_req", "get_group_req", "presence_req", "on_demad_loc_req", "make_call_req", "end_call_req",
                                   "acquire_floor_req", "release_floor_req", "start_record_req", "stop_record_req", "ipa_req", "get_participant_list_req" };
            if (needLogin.Contains(type) && !s.LoggedIn)
            {
                Reply(s, type.Replace("_req", "_resp"), txn, Status(412, "precondition failed (not logged in)"));
                return;
            }
            Call call;
            switch (type)
            {
                case "init_req":
                    if (s.Initialized) { Reply(s, "init_resp", txn, Status(412, "already initialized")); break; }
                    s.Initialized = true;
                    Reply(s, "init_resp", txn, Status(202, "in progress"));
                    Reply(s, "init_ntfy", txn, Status(200, "initialized " + Find(body, "deviceUA")));
                    break;
                case "uninit_req":
                    DropCalls(s);
                    s.Initialized = s.LoggedIn = false;
                    Reply(s, "uninit_resp", txn, Status(202, "in progress"));
                    Reply(s, "uninit_ntfy", txn, Status(200, "uninitialized"));
                    break;
                case "subscription_status_req":
                    // The licence check stays in force: this server never reports an activated console.
                    Reply(s, "subscription_status_resp", txn, Status(200, "OK"), new XElement("dispatcher", new XElement("subscription-status", "NOT_CONFIGURED")));
                    break;
                case "activation_req":
                    // Every activation key is refused, whatever it holds.
                    Reply(s, "activation_resp", txn, Status(202, "in progress"));
                    Reply(s, "activation_ntfy", txn, Status(412, "activation key refused"));
                    break;
                case "get_engine_capabilities_req":
                    Reply(s, "get_engine_capabilities_resp", txn, new XElement("client-capabilities", D("capabilities")), Status(200, "OK"));
                    break;
                case "getcapabilities_req":
                    Reply(s, "getcapabilities_resp", txn, new XElement("client-capabilities", _clientCapabilities), Status(200, "OK"));
                    break;
                case "setcapabilities_req":
                    long asked;
                    if (!long.TryParse(Find(body, "client-capabilities"), out asked)) { Reply(s, "setcapabilities_resp", txn, Status(400, "no capabilities")); break; }
                    _clientCapabilities = (asked & long.Parse(D("capabilities"))).ToString();   // only what the subscription holds
                    Reply(s, "setcapabilities_resp", txn, Status(200, "OK"));
                    Reply(s, "setcapabilities_ntfy", txn, Status(200, "OK"), new XElement("client-capabilities", _clientCapabilities));
                    break;
                case "subscriber_details_req":
                    Reply(s, "subscriber_details_resp", txn, Status(200, "OK"), new XElement("dispatcher",
                        new[] { "name", "mdn", "country_code", "int_dial_code", "nat_dial_code", "type" }.Select(n => new XElement(n, D(n)))));
                    break;
                case "max_members_call_req":
                    Reply(s, "max_members_call_resp", txn, Status(200, "OK"), new XElement("call", new XElement("max-members-allowed", D("max-members"))));
                    break;
                case "login_req":
                    if (!s.Initialized) { Reply(s, "login_resp", txn, Status(412, "precondition failed (not initialized)")); break; }
                    s.LoggedIn = true;
                    Reply(s, "login_resp", txn, Status(202, "in progress"));
                    Reply(s, "login_ntfy", txn, Status(200, "logged in"));
                    Reply(s, "sync_ntfy", null, new XElement("sync-status", "BEGIN"));
                    Reply(s, "sync_ntfy", null, new XElement("sync-status", "ENDED"));
                    Reply(s, "all_reg_success_ntfy", null);
                    // The dispatcher's own presence, as the server notifies it on registration.
                    Reply(s, "presence_ntfy", null, Status(200, "OK"), new XElement("dispatcher", new XElement("presence", (string)_dispatcher.Attribute("presence"))));
                    break;
                case "logout_req":
                    if (!s.LoggedIn) { Reply(s, "logout_resp", txn, Status(412, "precondition failed (not logged in)")); break; }
                    DropCalls(s);
                    s.LoggedIn = false;
                    Reply(s, "logout_resp", txn, Status(202, "in progress"));
                    Reply(s, "logout_ntfy", txn, Status(200, "logged out"));
                    break;
                case "user_action_req":
                case "trackappevent_req":
                case "set_audio_device_req":
                case "set_audio_tone_req":
                    Reply(s, type.Replace("_req", "_resp"), txn, Status(200, "OK"));
                    // A data init (the console waits for it to register, also after a re-login) is answered
                    // with the registrations done.
                    if (FindAttribute(body, "track-app-event", "type") == "DATA_INIT") Reply(s, "all_reg_success_ntfy", null);
                    break;
                case "get_all_contacts_req":
                    Reply(s, "get_all_contacts_resp", txn, new XElement("members", _users.Values.Select(u => Member(u, "name", "presence", "memtype", "member-privilege", "client-type", "member-corp"))), Status(200, "OK"));
                    Reply(s, "contacts_presence_ntfy", null, new XElement("members", _users.Values.Select(PresenceAndLocation)));
                    break;
                case "get_all_groups_req":
                    Reply(s, "get_all_groups_resp", txn, new XElement("groups", _groups.Values.Select(g => new XElement("group", new XAttribute("id", g.Id),
                        G(g, "name"), G(g, "memtype"), G(g, "status"), new XElement("member-count", g.Members.Count), G(g, "group-attr-type"), G(g, "group-privilege")))), Status(200, "OK"));
                    break;
                case "get_group_req":
                    Group group;
                    string groupId = FindAttribute(body, "group", "id") ?? "";
                    if (!_groups.TryGetValue(groupId, out group)) { Reply(s, "get_group_resp", txn, new XElement("group", new XAttribute("id", groupId)), Status(404, "group not found")); break; }
                    Reply(s, "get_group_resp", txn, new XElement("group", new XAttribute("id", group.Id), new XElement("members",
                        group.Members.Select(u => Member(_users[u], "name", "member-privilege", "client-type", "member-corp")))), Status(200, "OK"));
                    break;
                case "presence_req":
                    string presence = Find(body, "presence");
                    if (string.IsNullOrEmpty(presence)) { Reply(s, "presence_resp", txn, Status(400, "no presence")); break; }
                    _dispatcher.SetAttributeValue("presence", presence);
                    Reply(s, "presence_resp", txn, Status(202, "in progress"));
                    Reply(s, "presence_ntfy", txn, Status(200, "OK"), new XElement("dispatcher", new XElement("presence", presence)));
                    break;
                case "get_on_demand_config_req":
                    Reply(s, "on_demand_loc_config_resp", txn, Status(200, "OK"), new XElement("configuration", _odl.Attributes().Select(a => new XElement(a.Name.LocalName, a.Value))));
                    break;
                case "on_demad_loc_req":
                    OnDemandLocation(s, txn, body);
                    break;
                case "make_call_req":
                    MakeCall(s, txn, body.Element("call") ?? new XElement("call"));
                    break;
                case "end_call_req":
                    if ((call = FindCall(s, body)) == null) { Reply(s, "end_call_resp", txn, Status(404, "call not found")); break; }
                    Reply(s, "end_call_resp", txn, Status(202, "in progress"), CallId(call));
                    EndCall(call, "NORMAL", true);
                    break;
                case "acquire_floor_req":
                    if ((call = FindCall(s, body)) == null) { Reply(s, "acquire_floor_resp", txn, Status(404, "call not found")); break; }
                    Reply(s, "acquire_floor_resp", txn, Status(202, "in progress"), CallId(call));
                    if (call.Talker != null && call.Talker != D("mdn")) { Send(s, CallStatus(call, "FLOOR_CHANGE", "DENIED", "floor taken by " + call.Talker)); break; }
                    call.Talker = D("mdn");
                    Send(s, CallStatus(call, "FLOOR_CHANGE", "GRANTED", null));
                    Send(s, TalkerInfo(call));
                    break;
                case "release_floor_req":
                    if ((call = FindCall(s, body)) == null) { Reply(s, "release_floor_resp", txn, Status(404, "call not found")); break; }
                    if (call.Talker != D("mdn")) { Reply(s, "release_floor_resp", txn, Status(412, "floor not held"), CallId(call)); break; }
                    call.Talker = null;
                    Reply(s, "release_floor_resp", txn, Status(202, "in progress"), CallId(call));
                    Send(s, CallStatus(call, "FLOOR_CHANGE", "IDLE", null));
                    break;
                case "start_record_req":
                    if ((call = FindCall(s, body)) == null || call.RecordStart != null) { Reply(s, "start_record_resp", txn, Status(call == null ? 404 : 412, call == null ? "call not found" : "already recording")); break; }
                    call.RecordStart = DateTime.UtcNow;
                    call.RecordPath = Find(body, "path") ?? "";
                    Reply(s, "start_record_resp", txn, Status(200, "recording"), CallId(call));
                    break;
                case "stop_record_req":
                    if ((call = FindCall(s, body)) == null || call.RecordStart == null) { Reply(s, "stop_record_resp", txn, Status(call == null ? 404 : 412, call == null ? "call not found" : "not recording")); break; }
                    Reply(s, "stop_record_resp", txn, Status(200, "stopped"), CallId(call));
                    FinishRecording(call);
                    break;
                case "ipa_req":
                    User user;
                    if (!_users.TryGetValue(FindAttribute(body, "term", "uri") ?? "", out user)) { Reply(s, "ipa_resp", txn, Status(404, "member not found")); break; }
                    XElement ipa = new XElement("ipa", new XAttribute("id", ++_lastId));
                    Reply(s, "ipa_resp", txn, Status(202, "in progress"), ipa);
                    Reply(s, "sendipa_ntfy", txn, user.Presence == "OFFLINE" ? Status(412, "precondition failed (member offline)") : Status(200, "delivered"), ipa);
                    break;
                case "upload_log_detail_req":
                    UploadLog(s, txn, Find(body, "log_file_path") ?? "", Find(body, "log_file_name") ?? "");
                    break;
                case "get_active_features_req":
                    Reply(s, "get_active_features_resp", txn, Status(200, "OK"), new XElement("featureset", new XElement("lcms", D("lcms")), new XElement("rls", D("rls"))));
                    break;
                case "get_multi_disp_config_info_req":
                    Reply(s, "get_multi_disp_config_info_resp", txn, Status(200, "OK"), new XElement("multi_disp_config", new XElement("throttling_time", D("throttling_time"))));
                    break;
                case "get_participant_list_req":
                    string sessionId = Find(body, "session-id");
                    List<Call> legs = _calls.Values.Where(c => c.SessionId == sessionId && c.Owner != null).ToList();
                    if (legs.Count == 0) { Reply(s, "get_participant_list_resp", txn, Status(404, "session not found")); break; }
                    int requestId = ++_lastId;
                    Reply(s, "get_participant_list_resp", txn, Status(202, "in progress"), new XElement("call", new XElement("session-id", sessionId), new XElement("requestid", requestId)));
                    Reply(s, "get_participant_list_ntfy", txn, Status(200, "OK"), new XElement("call", new XElement("session-id", sessionId), new XElement("requestid", requestId),
                        new XElement("groupid", legs[0].GroupId), new XElement("ispartialinfo", "false"), new XElement("participantcount", legs.Count),
                        new XElement("participant_list", legs.Select(c => new XElement("participant", D("mdn"))))));
                    break;
                case "get_tgsc_config_info_req":
                    Reply(s, "get_tgsc_config_info_resp", txn, Status(200, "OK"), new XElement("config", new XElement("default-group-priority", 1),
                        new XElement("is-edit-enabled", "true"), new XElement("max-groups", 16), new XElement("max-priority", 16), new XElement("max-scan-lists", 1)));
                    break;
                case "get_all_tgsc_list_req":
                    // Scan lists from the data file: <tgsc-list id=".." active="1" groups="<groupId>:<priority> ..." />.
                    Reply(s, "get_all_tgsc_list_resp", txn, Status(200, "OK"), new XElement("tgsc-lists", _dispatcher.Parent.Elements("tgsc-list").Select(ScanList)));
                    break;
                case "get_num_of_tgsc_lists_req":
                    Reply(s, "get_num_of_tgsc_lists_resp", txn, Status(200, "OK"), new XElement("list-count", _dispatcher.Parent.Elements("tgsc-list").Count()));
                    break;
                case "update_grps_in_tgsc_list_req":
                    // New priorities for groups of a scan list; the notify carries the whole list after the change.
                    XElement scanList = _dispatcher.Parent.Elements("tgsc-list").FirstOrDefault(l => (string)l.Attribute("id") == Find(body, "tgsc-list-id"));
                    if (scanList == null) { Reply(s, "update_grps_in_tgsc_list_resp", txn, Status(404, "scan list not found")); break; }
                    foreach (XElement changed in body.Descendants("group"))
                    {
                        scanList.SetAttributeValue("groups", string.Join(" ", ((string)scanList.Attribute("groups")).Split(' ')
                            .Select(g => g.Split(':')[0] == (string)changed.Attribute("id") ? g.Split(':')[0] + ":" + Find(changed, "priority") : g)));
                    }
                    Reply(s, "update_grps_in_tgsc_list_resp", txn, Status(202, "in progress"));
                    Reply(s, "update_grps_in_tgsc_list_ntfy", txn, Status(200, "OK"), ScanList(scanList));
                    break;
                case "get_tgsc_mode_req":
                    Reply(s, "get_tgsc_mode_resp", txn, Status(200, "OK"), new XElement("mode", _tgscMode));
                    break;
                case "set_tgsc_mode_req":
                    int.TryParse(Find(body, "mode"), out _tgscMode);
                    Reply(s, "set_tgsc_mode_resp", txn, Status(202, "in progress"));
                    Reply(s, "set_tgsc_mode_ntfy", txn, Status(200, "OK"), new XElement("mode", _tgscMode));
                    break;
                case "log_level":
                case "play_audio_tone_req":
                case "set_partial_service_req":
                    break;  // no answer is expected
                default:
                    Console.WriteLine("   not served by this stand-in: " + type);
                    break;
            }
        }

        private void MakeCall(Session s, string txn, XElement c)
        {
            string type = (string)c.Element("type") ?? "", reason = null;
            Call call = new Call { Id = ++_lastId, Type = type, Owner = s, Connected = DateTime.UtcNow };
            if (type == "PRE_ARRANGED_GROUP" || type == "BROADCAST_GROUP")
            {
                Group g;
                if (!_groups.TryGetValue((string)c.Element("group")?.Attribute("id") ?? "", out g) || (type == "BROADCAST_GROUP") != (g.AttrType == "BROADCAST"))
                {
                    Reply(s, "make_call_resp", txn, Status(404, "group not found"));
                    return;
                }
                call.GroupId = g.Id;
                call.Uris = g.Members.ToList();
                string join = (string)c.Element("session")?.Attribute("id");
                if (!string.IsNullOrEmpty(join))
                {
                    Call live = _calls.Values.FirstOrDefault(x => x.SessionId == join && x.GroupId == g.Id);
                    if (live == null) { Reply(s, "make_call_resp", txn, Status(404, "session not found")); return; }
                    if (live.Owner == null) _calls.Remove(live.Id);
                    call.SessionId = live.SessionId; call.Key = live.Key; call.Remote = live.Remote; call.Talker = live.Talker;
                }
                if (call.Uris.Count == 0) reason = "CALL_TO_A_ZERO_MEMBER_GROUP";
            }
            else if (type == "ONE_TO_ONE_PRIVATE" || type == "ADHOC_GROUP")
            {
                call.Uris = c.Descendants("term").Select(t => (string)t.Attribute("uri")).Where(u => u != null).ToList();
                if (call.Uris.Count == 0 || (type == "ONE_TO_ONE_PRIVATE" && call.Uris.Count != 1) || call.Uris.Count > int.Parse(D("max-members")))
                {
                    Reply(s, "make_call_resp", txn, Status(400, "wrong number of terminators"));
                    return;
                }
                if (!call.Uris.All(_users.ContainsKey)) reason = "INVALID";
                else if (type == "ONE_TO_ONE_PRIVATE" && _users[call.Uris[0]].Presence == "DND") reason = "CALL_TO_A_DND_USER";
                else if (type == "ONE_TO_ONE_PRIVATE" && _users[call.Uris[0]].Presence == "OFFLINE") reason = "USER_TEMPORARY_UNAVAILABLE";
            }
            else
            {
                Reply(s, "make_call_resp", txn, Status(400, "unknown call type " + type));
                return;
            }
            if (reason == null && call.Uris.All(u => _users[u].Presence == "OFFLINE")) reason = "ALL_GROUP_MEMEBERS_ARE_UNAVAILABLE";
            call.SessionId = call.SessionId ?? (700000 + call.Id).ToString();
            call.Key = call.Key ?? (900000 + call.Id).ToString();
            Reply(s, "make_call_resp", txn, Status(202, "in progress"), CallId(call));
            if (reason != null)
            {
                Send(s, CallStatus(call, "DISCONNECTED", "IDLE", reason));
                return;
            }
            _calls[call.Id] = call;
            if (type == "ONE_TO_ONE_PRIVATE") Send(s, CallStatus(call, "RINGING", "IDLE", null));
            Send(s, CallStatus(call, "CONNECTED", call.Talker == null ? "IDLE" : "TAKEN", null));
        }

        private void EndCall(Call call, string reason, bool consoleLeavesOnly)
        {
            if (call.RecordStart != null) FinishRecording(call);
            _calls.Remove(call.Id);
            if (call.Owner != null) Send(call.Owner, CallStatus(call, "DISCONNECTED", "IDLE", reason));
            if (consoleLeavesOnly && call.Remote && call.GroupId != null)
            {
                call.Owner = null;          // the group session goes on without the console; it can join again
                _calls[call.Id] = call;
            }
            else if (call.GroupId != null && _sessions.Any(x => x.LoggedIn))
            {
                // The group session is over: the dispatcher gets the session's END alert.
                Send(_sessions.Last(x => x.LoggedIn), Message("missed_call_ntfy", null, new XElement("call", new XAttribute("session-id", call.SessionId),
                    new XElement("group", new XAttribute("id", call.GroupId), new XElement("name", _groups[call.GroupId].Name)),
                    new XElement("type", call.Type), new XElement("alert-type", "END"), new XElement("event-timestamp", Timestamp()))));
            }
        }

        private void DropCalls(Session s)
        {
            foreach (Call call in _calls.Values.Where(c => c.Owner == s).ToList()) _calls.Remove(call.Id);
        }

        /// <summary>The server records into the folder the console names; there is no audio here, so the file holds only the AMR header.</summary>
        private void FinishRecording(Call call)
        {
            string name = call.Id + "_" + call.RecordStart.Value.ToString("yyyyMMddHHmmss") + ".amr";
            XElement status = Status(200, "recorded");
            try
            {
                string folder = call.RecordPath.Replace('\\', '/');
                if (folder.Length > 0) Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, name), Encoding.ASCII.GetBytes("#!AMR\n"));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException) { status = Status(500, e.Message); }
            bool partial = call.RecordStart.Value - call.Connected > TimeSpan.FromSeconds(1);
            Send(call.Owner, Message("recording_ntfy", null, new XElement("call", new XAttribute("id", call.Id), new XAttribute("key", call.Key),
                new XElement("recording", new XElement("path", call.RecordPath), new XElement("file-records-count", 1), new XElement("partial", partial ? "yes" : "no"),
                    new XElement("file-records", new XElement("file", new XAttribute("name", name))))), status));
            call.RecordStart = null;
        }

        private void OnDemandLocation(Session s, string txn, XElement body)
        {
            int interval, duration;
            int.TryParse(Find(body, "interval"), out interval);
            int.TryParse(Find(body, "duration"), out duration);
            List<string> uris = body.Descendants("term").Select(t => (string)t.Attribute("uri")).Where(u => u != null).ToList();
            XElement request = new XElement("request", new XAttribute("id", ++_lastId));
            Reply(s, "on_demad_loc_resp", txn, Status(202, "accepted"), request);
            foreach (string uri in _odlTimers.Keys.Where(k => uris.Count == 0 || uris.Contains(k)).ToList())
            {
                _odlTimers[uri].Dispose();
                _odlTimers.Remove(uri);
            }
            if (interval == 0 && duration == 0)
            {
                Reply(s, "on_demand_loc_ntfy", txn, new XElement("interval", 0), Status(200, "stopped"), request);
                return;
            }
            int min = (int)_odl.Attribute("on_dmnd_loc_min_interval"), max = (int)_odl.Attribute("on_dmnd_loc_max_interval");
            if (interval > 0 && (interval < min || interval > max))
            {
                Reply(s, "on_demand_loc_ntfy", txn, new XElement("interval", min), Status(423, "interval out of range"), request);
                return;
            }
            List<User> found = uris.Where(_users.ContainsKey).Select(u => _users[u]).ToList();
            if (found.Count == 0)
            {
                Reply(s, "on_demand_loc_ntfy", txn, new XElement("interval", interval), Status(404, "member not found"), request);
                return;
            }
            Reply(s, "on_demand_loc_ntfy", txn, new XElement("interval", interval), Status(200, "OK"), request);
            Reply(s, "contacts_presence_ntfy", null, new XElement("members", found.Select(PresenceAndLocation)));
            if (interval == 0) return;
            DateTime end = DateTime.UtcNow.AddSeconds(duration);
            foreach (User user in found)
            {
                _odlTimers[user.Uri] = new Timer(_ =>
                {
                    lock (_sync)
                    {
                        if (DateTime.UtcNow > end || !s.LoggedIn)
                        {
                            if (_odlTimers.ContainsKey(user.Uri)) { _odlTimers[user.Uri].Dispose(); _odlTimers.Remove(user.Uri); }
                        }
                        else Reply(s, "contacts_presence_ntfy", null, new XElement("members", PresenceAndLocation(user)));
                    }
                }, null, interval * 1000, interval * 1000);
            }
        }

        /// <summary>"Uploads" the console's log file into the uploads folder beside this program.</summary>
        private void UploadLog(Session s, string txn, string folder, string name)
        {
            Reply(s, "upload_log_detail_resp", txn, Status(202, "uploading"));
            XElement status = Status(200, "uploaded");
            try
            {
                string target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "uploads");
                Directory.CreateDirectory(target);
                File.Copy(Path.Combine(folder.Replace('\\', '/'), name), Path.Combine(target, name), true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException) { status = Status(404, e.Message); }
            Reply(s, "upload_log_status_ntfy", null, new XElement("log_file_path", folder), new XElement("log_file_name", name), status);
        }

        /// <summary>Server-side events for tests and manual runs; see the README.</summary>
        public string Execute(string line)
        {
            string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return "";
            lock (_sync)
            {
                Session console = _sessions.LastOrDefault(x => x.LoggedIn);
                if (a[0] == "quit") Environment.Exit(0);
                if (console == null && new[] { "call", "groupcall", "ipa", "missed", "logreq" }.Contains(a[0])) return "error: no console logged in";
                try
                {
                    switch (a[0])
                    {
                        case "call":
                        case "groupcall":
                            User caller = _users[a[a.Length - 1]];
                            Group g = a[0] == "groupcall" ? _groups[a[1]] : null;
                            Call call = new Call
                            {
                                Id = ++_lastId, GroupId = g?.Id, Talker = caller.Uri, Remote = true, Owner = console, Connected = DateTime.UtcNow,
                                Type = g == null ? "ONE_TO_ONE_PRIVATE" : g.AttrType == "BROADCAST" ? "BROADCAST_GROUP" : "PRE_ARRANGED_GROUP",
                                Uris = g == null ? new List<string> { caller.Uri } : g.Members.ToList()
                            };
                            call.SessionId = (700000 + call.Id).ToString();
                            call.Key = (900000 + call.Id).ToString();
                            _calls[call.Id] = call;
                            Send(console, Message("incoming_call_ntfy", null, new XElement("call", new XAttribute("id", call.Id), new XAttribute("session-id", call.SessionId), new XAttribute("key", call.Key),
                                new XElement("displayname", g?.Name ?? caller.Name), new XElement("type", call.Type), new XElement("auto-accept", "true"),
                                new XElement("orig", new XAttribute("uri", caller.Uri), new XElement("name", caller.Name)),
                                g == null ? null : new XElement("group", new XAttribute("id", g.Id), new XElement("name", g.Name)))));
                            Send(console, CallStatus(call, "FLOOR_CHANGE", "TAKEN", null));
                            Send(console, TalkerInfo(call));
                            return "call " + call.Id + " session " + call.SessionId;
                        case "hangup":
                            EndCall(_calls[int.Parse(a[1])], "NORMAL", false);
                            return "ok";
                        case "talk":
                            Call talked = _calls[int.Parse(a[1])];
                            talked.Talker = a[2] == "none" ? null : _users[a[2]].Uri;
                            if (talked.Owner == null) return "ok";
                            Send(talked.Owner, CallStatus(talked, "FLOOR_CHANGE", talked.Talker == null ? "IDLE" : "TAKEN", null));
                            if (talked.Talker != null) Send(talked.Owner, TalkerInfo(talked));
                            return "ok";
                        case "presence":
                            User changed = _users[a[1]];
                            changed.Presence = a[2];
                            if (console != null) Send(console, Message("contacts_presence_ntfy", null, new XElement("members", PresenceAndLocation(changed))));
                            return "ok";
                        case "ipa":
                            User sender = _users[a[1]];
                            Send(console, Message("ipa_ntfy", null, new XElement("ipa", new XAttribute("id", ++_lastId), new XElement("orig", new XAttribute("uri", sender.Uri), new XElement("name", sender.Name)))));
                            return "ipa " + _lastId;
                        case "missed":
                            User from = _users[a[1]];
                            Group missedGroup = a.Length > 2 ? _groups[a[2]] : null;
                            List<User> party = missedGroup == null ? new List<User> { from } : missedGroup.Members.Select(u => _users[u]).ToList();
                            Send(console, Message("missed_call_ntfy", null, new XElement("call", new XAttribute("session-id", 700000 + ++_lastId),
                                new XElement("orig", new XAttribute("uri", from.Uri), new XElement("name", from.Name)),
                                missedGroup == null ? null : new XElement("group", new XAttribute("id", missedGroup.Id), new XElement("name", missedGroup.Name)),
                                new XElement("type", missedGroup == null ? "ONE_TO_ONE_PRIVATE" : "PRE_ARRANGED_GROUP"), new XElement("alert-type", "MISSED"),
                                new XElement("reason", "NO_ANSWER"), new XElement("event-timestamp", Timestamp()), new XElement("start-timestamp", Timestamp()),
                                new XElement("participants-count", party.Count),
                                new XElement("participants-info", party.Select(u => new XElement("member", new XAttribute("uri", u.Uri), new XElement("name", u.Name)))))));
                            return "ok";
                        case "logreq":
                            Send(console, Message("server_req_for_log_upload_ntfy", null, new XElement("log_upload_wait_duration", int.Parse(a[1]))));
                            return "ok";
                        default:
                            return "commands: call <uri> | groupcall <groupId> <uri> | hangup <callId> | talk <callId> <uri|none> | presence <uri> <state> | ipa <uri> | missed <uri> [groupId] | logreq <minutes> | quit";
                    }
                }
                catch (Exception e) when (e is KeyNotFoundException || e is IndexOutOfRangeException || e is FormatException)
                {
                    return "error: " + e.Message;
                }
            }
        }

        private static XElement ScanList(XElement l)
        {
            string[] groups = ((string)l.Attribute("groups")).Split(' ');
            return new XElement("tgsc-list", new XElement("tgsc-list-id", (string)l.Attribute("id")), new XElement("group-count", groups.Length), new XElement("is-active", (string)l.Attribute("active")),
                new XElement("groups", groups.Select(g => new XElement("group", new XAttribute("id", g.Split(':')[0]), new XElement("priority", g.Split(':')[1])))));
        }

        private Call FindCall(Session s, XElement body)
        {
            Call call;
            int id;
            return int.TryParse(FindAttribute(body, "call", "id"), out id) && _calls.TryGetValue(id, out call) && call.Owner == s ? call : null;
        }

        private XElement Member(User u, params string[] fields)
        {
            return new XElement("member", new XAttribute("uri", u.Uri), new XAttribute("phone-number", u.Uri),
                fields.Select(f => new XElement(f, f == "name" ? u.Name : f == "presence" ? u.Presence : (string)u.Data.Attribute(f))));
        }

        /// <summary>Presence and last location as the handsets report them: GPS (lat/long) or the serving cell.</summary>
        private XElement PresenceAndLocation(User u)
        {
            XElement location = new XElement("locationinfo");
            foreach (string f in u.Data.Attribute("lat") != null ? new[] { "lat", "long" } : new[] { "lac", "cell-id", "mcc", "mnc" })
            {
                if (u.Data.Attribute(f) != null) location.Add(new XElement(f, (string)u.Data.Attribute(f)));
            }
            location.Add(new XElement("ts", u.Presence == "OFFLINE" ? "NA" : Timestamp()));
            return new XElement("member", new XAttribute("uri", u.Uri), new XElement("name", u.Name), new XElement("presence", u.Presence),
                new XElement("memtype", (string)u.Data.Attribute("memtype")), location);
        }

        private XElement CallStatus(Call c, string status, string floor, string reason)
        {
            return Message("call_status_change_ntfy", null, new XElement("call", new XAttribute("id", c.Id), new XAttribute("session-id", c.SessionId), new XAttribute("key", c.Key),
                new XElement("status", status), new XElement("floor-status", floor), reason == null ? null : new XElement("floor-reason", reason)));
        }

        private XElement TalkerInfo(Call c)
        {
            string name = c.Talker == D("mdn") ? D("name") : _users[c.Talker].Name;
            return Message("call_info_change_ntfy", null, new XElement("call", new XAttribute("id", c.Id), new XElement("talker", new XAttribute("uri", c.Talker), new XElement("name", name))));
        }

        private static XElement CallId(Call c) { return new XElement("call", new XAttribute("id", c.Id)); }
        private static XElement G(Group g, string name) { return new XElement(name, (string)g.Data.Attribute(name)); }
        private string D(string name) { return (string)_dispatcher.Attribute(name) ?? ""; }
        private static string Find(XElement body, string name) { return body.Descendants(name).Select(e => e.Value).FirstOrDefault(); }
        private static string FindAttribute(XElement body, string element, string name) { return body.Descendants(element).Select(e => (string)e.Attribute(name)).FirstOrDefault(); }
        private static string Timestamp() { return DateTime.UtcNow.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture) + "+0000"; }

        private static XElement Status(int code, string description)
        {
            return new XElement("status", new XElement("code", code), new XElement("description", description));
        }

        private static XElement Message(string type, string txn, params object[] body)
        {
            return new XElement("kn_poc_dispatcher", new XAttribute("version", "1.0"),
                new XElement("header", new XElement("msg-type", type), txn == null ? null : new XElement("txn-id", txn)), new XElement("body", body));
        }

        private void Reply(Session s, string type, string txn, params object[] body) { Send(s, Message(type, txn, body)); }

        private static void Send(Session s, XElement message)
        {
            byte[] xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + message);
            byte[] frame = new byte[13 + xml.Length];
            frame[9] = (byte)(xml.Length >> 24); frame[10] = (byte)(xml.Length >> 16); frame[11] = (byte)(xml.Length >> 8); frame[12] = (byte)xml.Length;
            Buffer.BlockCopy(xml, 0, frame, 13, xml.Length);
            try { s.Stream.Write(frame, 0, frame.Length); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { return; }
            Console.WriteLine("-> " + message.Element("header").Element("msg-type").Value);
        }
    }
}
