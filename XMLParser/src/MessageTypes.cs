using System.Xml.Serialization;

namespace XMLParser
{
    #region trackappevent_req
    /// <summary>
    /// All message types in this file share this root name, so the root cannot tell them apart. The
    /// caller must choose the type before deserializing. A wrong choice either fails or leaves
    /// members at their defaults, and nothing here detects it.
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CTrackAppEvent
    {
        /// <summary>
        /// When Version is null, the version attribute is left off the serialized root element.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// This initializer means an outgoing message always has a header element, even if nothing
        /// in it is set. XmlSerializer builds objects through the parameterless constructor, so a
        /// message arriving without a header still gives a non-null header here.
        /// </summary>
        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        /// <summary>
        /// XmlSerializer writes elements in declaration order, so the header comes before the body.
        /// Reordering these members reorders the output.
        /// </summary>
        [XmlElement("body")]
        public CTrackAppEventBody tLogOutBody = new CTrackAppEventBody();
    }

    public class CTrackAppEventBody
    {
        [XmlElement("track-app-event")]
        public CTrackAppEventDetails trackAppEvent = new CTrackAppEventDetails();
    }
    #endregion

    #region setcapabilities_req / _resp / _ntfy
    [XmlRoot("kn_poc_dispatcher")]
    public class CSetClientCapabilities
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CSetClientCapabilitiesBody tSetClientCapabilitiesBody = new CSetClientCapabilitiesBody();
    }

    public class CSetClientCapabilitiesBody
    {
        /// <summary>
        /// A null value leaves out the client-capabilities element. An empty string writes it as an
        /// empty element.
        /// </summary>
        [XmlElement("client-capabilities")]
        public string clientcapabilities { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CSetClientCapabilitiesResp
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CStatusBody Body = new CStatusBody();
    }

    /// <summary>
    /// A body that holds only a status element.
    /// </summary>
    public class CStatusBody
    {
        [XmlElement("status")]
        public Status Status = new Status();
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CSetClientCapabilitiesNotifyDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Notify messages use the notify header type, while requests and responses use
        /// HeaderSerializationDeserialization. Swapping the two changes which header elements get
        /// read or written.
        /// </summary>
        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization cHeader = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CSetClientCapabilitiesNotifyBody cDispatcherBody = new CSetClientCapabilitiesNotifyBody();
    }

    public class CSetClientCapabilitiesNotifyBody
    {
        /// <summary>
        /// This member is always initialized, so a serialized notify always has a status element,
        /// even if it is empty.
        /// </summary>
        [XmlElement("status")]
        public CNotifyDispatcherStatus cDispatcherStatus = new CNotifyDispatcherStatus();

        [XmlElement("client-capabilities")]
        public string clientcapabilities { get; set; }
    }
    #endregion

    #region set_partial_service_req / partial_service_ntfy
    [XmlRoot("kn_poc_dispatcher")]
    public class CSetPartialService
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CSetPartialServiceBody tSetPartialServiceBody = new CSetPartialServiceBody();
    }

    public class CSetPartialServiceBody
    {
        [XmlElement("partial-service")]
        public string PartialService { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CSetPartialServiceNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization tHeader = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CSetPartialServiceNotifyBody tSetPartialServiceNotifyBody = new CSetPartialServiceNotifyBody();
    }

    public class CSetPartialServiceNotifyBody
    {
        /// <summary>
        /// There is no XmlArray wrapper here. Each entry becomes its own service element directly
        /// under body, and a null array writes none.
        /// </summary>
        [XmlElement("service")]
        public CPartialServiceContent[] setPartialServiceNotifyBodyContent { get; set; }
    }

    public class CPartialServiceContent
    {
        [XmlElement("status")]
        public string Status { get; set; }
    }
    #endregion

    #region start_record_req / stop_record_req and their responses
    [XmlRoot("kn_poc_dispatcher")]
    public class CStartRecording
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CStartRecordBody tStartRecordBody = new CStartRecordBody();
    }

    public class CStartRecordBody
    {
        [XmlElement("call")]
        public CRecordCallDetails tStartRecCallDetails = new CRecordCallDetails();

        [XmlElement("record")]
        public CStartRecDetails tStartRecDetails = new CStartRecDetails();
    }

    /// <summary>
    /// The start and stop recording requests share this type. Changing its attributes changes both
    /// messages.
    /// </summary>
    public class CRecordCallDetails
    {
        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("key")]
        public string KEY { get; set; }
    }

    public class CStartRecDetails
    {
        /// <summary>
        /// This is kept as a string, so the element text is passed through unparsed. Any
        /// interpretation happens in the caller.
        /// </summary>
        [XmlElement("full-session-record")]
        public string FULLSESSIONRECORD { get; set; }

        [XmlElement("path")]
        public string RecordingPath { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CStopRecording
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CStopRecordBody tStopRecordBody = new CStopRecordBody();
    }

    public class CStopRecordBody
    {
        [XmlElement("call")]
        public CRecordCallDetails tStartRecCallDetails = new CRecordCallDetails();
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CStartRecordResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CStartRecordResponseBody tStartRecordResponseBody = new CStartRecordResponseBody();
    }

    public class CStartRecordResponseBody
    {
        [XmlElement("status")]
        public CStartRecordResponseStatus tStartRecordResponseStatus = new CStartRecordResponseStatus();

        /// <summary>
        /// The call element reuses CReleaseFloorReqResponseDetails. A change to that class also
        /// changes the start and stop record responses.
        /// </summary>
        [XmlElement("call")]
        public CReleaseFloorReqResponseDetails tStartRecordResponseDetails = new CReleaseFloorReqResponseDetails();
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CStopRecordResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CStopRecordResponseBody tStopRecordResponseBody = new CStopRecordResponseBody();
    }

    public class CStopRecordResponseBody
    {
        /// <summary>
        /// The stop response reuses the start response's status type, so both responses must keep
        /// the same status shape.
        /// </summary>
        [XmlElement("status")]
        public CStartRecordResponseStatus tStopRecordResponseStatus = new CStartRecordResponseStatus();

        [XmlElement("call")]
        public CReleaseFloorReqResponseDetails tStopRecordResponseDetails = new CReleaseFloorReqResponseDetails();
    }
    #endregion

    #region set_audio_device_req / _resp
    [XmlRoot("kn_poc_dispatcher")]
    public class SetDeviceInfoReq
    {
        [XmlAttribute("version")]
        public string _version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization _header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public DeviceInfoBody _deviceInfoBody = new DeviceInfoBody();
    }

    /// <summary>
    /// Both devices are initialized, so a serialized request always has speaker and mic elements,
    /// even when only one is filled in.
    /// </summary>
    public class DeviceInfoBody
    {
        [XmlElement("speaker")]
        public DeviceInfo _deviceSpeakerInfo = new DeviceInfo();

        [XmlElement("mic")]
        public DeviceInfo _deviceMicInfo = new DeviceInfo();
    }

    public class DeviceInfo
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("guid")]
        public string Guid { get; set; }

        [XmlElement("device-id")]
        public string DeviceId { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class SetDeviceInfoResp
    {
        [XmlAttribute("version")]
        public string _version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization _header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public SetDeviceInfoRespBody _setDeviceInfoRespBody = new SetDeviceInfoRespBody();
    }

    public class SetDeviceInfoRespBody
    {
        [XmlElement("status")]
        public DeviceStatus _status = new DeviceStatus();
    }

    public class DeviceStatus
    {
        [XmlElement("code")]
        public string _code { get; set; }

        [XmlElement("description")]
        public string _description { get; set; }
    }
    #endregion

    #region set_audio_tone_req / _resp
    [XmlRoot("kn_poc_dispatcher")]
    public class SetAudioTonesRequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public SetAudioTonesBody setTonesRequestBody = new SetAudioTonesBody();
    }

    public class SetAudioTonesBody
    {
        /// <summary>
        /// This is a wrapped array: a tones element holding one tone element per entry. A null
        /// array leaves out tones entirely. An empty array writes an empty tones element.
        /// </summary>
        [XmlArray("tones")]
        [XmlArrayItem("tone", typeof(Tone))]
        public Tone[] tones { get; set; }
    }

    public class Tone
    {
        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlElement("path")]
        public string Path { get; set; }

        [XmlElement("play")]
        public string Play { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class SetAudioTonesResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization _header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public SetAudioTonesRespBody _setAudioTonesRespBody = new SetAudioTonesRespBody();
    }

    public class SetAudioTonesRespBody
    {
        [XmlElement("status")]
        public Status _status = new Status();
    }
    #endregion

    #region presence_req / _resp / _ntfy
    [XmlRoot("kn_poc_dispatcher")]
    public class CSelfPresenceChangeRequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CSelfPresenceBody tDispatcherBody = new CSelfPresenceBody();
    }

    public class CSelfPresenceBody
    {
        /// <summary>
        /// The presence request and the presence notify share this body. Any element added here
        /// appears in both messages.
        /// </summary>
        [XmlElement("dispatcher")]
        public CSelfPresenceContent tDispatcherContent = new CSelfPresenceContent();

        /// <summary>
        /// A request also serializes this initialized status element, so it goes out empty unless
        /// the caller fills it in.
        /// </summary>
        [XmlElement("status")]
        public CNotifyDispatcherStatus tDispatcherNotifyStatus = new CNotifyDispatcherStatus();
    }

    public class CSelfPresenceContent
    {
        [XmlElement("presence")]
        public string Presence { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CSelfPresenceChangeResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CSelfPresenceResponseBody tSelfPresenceResponseBody = new CSelfPresenceResponseBody();
    }

    public class CSelfPresenceResponseBody
    {
        [XmlElement("status")]
        public CDispatcherStatus tSelfPresenceRespStatus = new CDispatcherStatus();
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CSelfPresenceChangeNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization cHeader = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CSelfPresenceBody tDispatcherBody = new CSelfPresenceBody();
    }
    #endregion

    #region subscriber_config_req / _resp, software_update_info_change_ntfy
    [XmlRoot("kn_poc_dispatcher")]
    public class SubscriberConigurationRequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        /// <summary>
        /// The body is a plain string. Null leaves out the body element, and an empty string writes
        /// an empty one.
        /// </summary>
        [XmlElement("body")]
        public string Body { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class SubscriberConigurationResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public SubscriberConfigurationBody body = new SubscriberConfigurationBody();
    }

    public class SubscriberConfigurationBody
    {
        [XmlElement("status")]
        public Status status = new Status();

        /// <summary>
        /// The software update notify also uses SubscriberConfiguration. Renaming its elements
        /// changes both messages.
        /// </summary>
        [XmlElement("configuration")]
        public SubscriberConfiguration subscriberConfiguration = new SubscriberConfiguration();
    }

    public class SubscriberConfiguration
    {
        /// <summary>
        /// Interval is read as text. Any number conversion is up to the caller.
        /// </summary>
        [XmlElement("interval")]
        public string Interval { get; set; }

        [XmlElement("server-path")]
        public string ServerPath { get; set; }

        [XmlElement("update-path")]
        public string UpdatePath { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class SoftwareUpdateChangeNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization Header = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public SoftwareUpdateChangeBody Body = new SoftwareUpdateChangeBody();
    }

    public class SoftwareUpdateChangeBody
    {
        /// <summary>
        /// This configuration is initialized, so a notify without a configuration element still
        /// deserializes to a non-null object with null members.
        /// </summary>
        [XmlElement("configuration")]
        public SubscriberConfiguration Configuration = new SubscriberConfiguration();
    }
    #endregion

    #region dispatcher_renamed_ntfy, dispatcher_status_ntfy, server_req_sending_ntfy, sync_ntfy
    [XmlRoot("kn_poc_dispatcher")]
    public class SubscriberNameChangeNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization Header = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public SubscriberNameChangeBody subscriberNameChangeBody = new SubscriberNameChangeBody();
    }

    public class SubscriberNameChangeBody
    {
        [XmlElement("dispatcher")]
        public SubscriberName dispatcher = new SubscriberName();
    }

    public class SubscriberName
    {
        [XmlElement("name")]
        public string NewDispatcherName { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CSubscriptionStatusNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization Header = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CSubscriptionStatusNotifyBody tSubscriptionStatusNotifyBody = new CSubscriptionStatusNotifyBody();
    }

    public class CSubscriptionStatusNotifyBody
    {
        [XmlElement("dispatcher")]
        public CSubscriptionStatusNotifyDispatcher tSubscriptionStatusNotifyDispatcher = new CSubscriptionStatusNotifyDispatcher();
    }

    public class CSubscriptionStatusNotifyDispatcher
    {
        [XmlElement("subscription-status")]
        public string SubscriptionStatus { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CServerReqNtfy
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization Header = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CServerReqNtfyBody serverReqNtfyBody = new CServerReqNtfyBody();
    }

    public class CServerReqNtfyBody
    {
        [XmlElement("request-type")]
        public string RequestType { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CSynchProgress
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization Header = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CSynchProgressBody tSynchNotifyBody = new CSynchProgressBody();
    }

    public class CSynchProgressBody
    {
        /// <summary>
        /// BEGIN, ENDED, ABORTED or FAILURE.
        /// </summary>
        [XmlElement("sync-status")]
        public string SyncStatus { get; set; }
    }
    #endregion

    #region get_multi_disp_config_info_req
    [XmlRoot("kn_poc_dispatcher")]
    public class GetMulDispConfigReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        /// <summary>
        /// As with the subscriber configuration request, a null Body leaves out the body element,
        /// and an empty string writes an empty one.
        /// </summary>
        [XmlElement("body")]
        public string Body { get; set; }
    }
    #endregion
}
