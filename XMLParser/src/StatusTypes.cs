/*
 * Declares the plain classes that XmlSerializer binds to parts of the dispatcher's XML messages.
 * These are a shared status layout with its many per-message subtypes, small call, recording, IPA,
 * group and member elements, and a holder for one framed message. Every XML-bound property here is
 * a string, so no id, code or flag is checked or converted while reading. An element or attribute
 * that a message lacks leaves its property null.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    /// <summary>
    /// The status element of a response or notify: code (200, 202, 400, 404, 412, 423, 500, 503)
    /// and description. Each message class names its own status type; all share this layout.
    /// </summary>
    public class CStatusElement
    {
        /// <summary>
        /// Read as text, so a code that is not a number passes through unchanged, and a status with
        /// no code element leaves this null.
        /// </summary>
        [XmlElement("code")]
        public string Code { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Each subtype adds no members, so every one of them reads and writes the same code and
    /// description children; only the CLR type differs, and the element name is set where a message
    /// class uses the type.
    /// </summary>
    public class CAcquireFloorResponseStatus : CStatusElement { }
    public class CDispatcherStatus : CStatusElement { }
    public class CNotifyDispatcherStatus : CStatusElement { }
    public class CEndCallRequestResponseStatus : CStatusElement { }
    public class CGetCapRespStatus : CStatusElement { }
    public class CGetContactReqRespStatus : CStatusElement { }
    public class CGetEngCapRespStatus : CStatusElement { }
    public class CGetGroupInfoReqRespStatus : CStatusElement { }
    public class CGetGroupMemberInfoReqRespStatus : CStatusElement { }
    public class CGetMaxAdhocGrpSizeRespStatus : CStatusElement { }
    public class CGetSubscriberDetRespStatus : CStatusElement { }
    public class CGetSubscriptionRespStatus : CStatusElement { }
    public class CInitializationRespStatus : CStatusElement { }
    public class CInitializationNotifyStatus : CStatusElement { }
    public class CLoginRespStatus : CStatusElement { }
    public class CLoginNotifyStatus : CStatusElement { }
    public class CLogOutRespStatus : CStatusElement { }
    public class CLogOutRespNotifyStatus : CStatusElement { }
    public class CIPARequestResponseStatus : CStatusElement { }
    public class CIPARequestNotifyStatus : CStatusElement { }
    public class CMakeCallRequestResponseStatus : CStatusElement { }
    public class CReleaseFloorRequestResponseStatus : CStatusElement { }
    public class CStartRecordResponseStatus : CStatusElement { }
    public class CTrackAppEventRespStatus : CStatusElement { }
    public class CUnintializeRespStatus : CStatusElement { }
    public class CUnintializeNotifyStatus : CStatusElement { }
    public class CWakeupTriggerRespStatus : CStatusElement { }
    public class GetActiveFeaturesRespBodyStatus : CStatusElement { }
    public class LogUploadRespBodyStatus : CStatusElement { }
    public class LogUploadNtfyBdyStatus : CStatusElement { }
    public class ODLConfigResponseBodyStatusDeserialization : CStatusElement { }
    public class ODLRespBodyStatusDeserialization : CStatusElement { }
    public class ODLNotifyStatus : CStatusElement { }
    public class Status : CStatusElement { }

    /// <summary>
    /// call element of call_info_change_ntfy: the call id and the current talker.
    /// </summary>
    public class CCallChangeDetails
    {
        /// <summary>
        /// Kept as the raw attribute text; a call id that is not numeric is not rejected here.
        /// </summary>
        [XmlAttribute("id")]
        public string ID { get; set; }

        /// <summary>
        /// Starts as a default CTalkerDetails, so a call element with no talker child leaves this
        /// non-null with default contents instead of null.
        /// </summary>
        [XmlElement("talker")]
        public CTalkerDetails tTalkerDetails = new CTalkerDetails();
    }

    /// <summary>
    /// call element of recording_ntfy: call id, recording key and the recorded files.
    /// </summary>
    public class CRecordedCallDetails
    {
        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("key")]
        public string KEY { get; set; }

        /// <summary>
        /// Starts as a default instance, for the same reason as the talker of CCallChangeDetails: a
        /// missing recording element does not make it null.
        /// </summary>
        [XmlElement("recording")]
        public CRecordedDetails tRecordedDetails = new CRecordedDetails();
    }

    public class CReleaseFloorReqResponseDetails
    {
        /// <summary>
        /// Only the id attribute of the call element is read; any other content of the element is
        /// ignored.
        /// </summary>
        [XmlAttribute("id")]
        public string ID { get; set; }
    }

    /// <summary>
    /// orig element of an incoming IPA.
    /// </summary>
    public class CIPAContent
    {
        [XmlAttribute("uri")]
        public string URI { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// group element of an incoming call.
    /// </summary>
    public class GroupDetails
    {
        /// <summary>
        /// Holds the group id attribute, which is separate from the displayed name in the name
        /// child element.
        /// </summary>
        [XmlAttribute("id")]
        public string _id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }
    }

    public class GroupsNameChange
    {
        /// <summary>
        /// Bound to the id attribute, not to a uri attribute, so despite the property name it holds
        /// the group's id.
        /// </summary>
        [XmlAttribute("id")]
        public string Uri { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }
    }

    public class MemberNameChangeInfo
    {
        [XmlAttribute("uri")]
        public string Uri { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }
    }

    public class MemberPrevilageChangeInfo
    {
        [XmlAttribute("uri")]
        public string Uri { get; set; }

        /// <summary>
        /// The privilege stays as the raw text of the member-privilege element; no set of allowed
        /// values is enforced.
        /// </summary>
        [XmlElement("member-privilege")]
        public string MemberPrivilege { get; set; }
    }

    /// <summary>
    /// Frame header and payload as CDispatchXMLEncoderSerializer.ToByteArray writes them: the
    /// first four fields take 9 bytes, so the payload size lands at bytes 9..12.
    /// </summary>
    public class CTLV
    {
        /// <summary>
        /// Field order follows the header layout: 1 byte here, then 4 + 2 + 2, which is the 9 bytes
        /// that come before DATASIZE.
        /// </summary>
        public byte ipcMessageType;
        public int messageLength;
        public ushort messageType;
        public ushort typeID;
        /// <summary>
        /// The four bytes at offsets 9 to 12, right after the 9 header bytes counted above.
        /// </summary>
        public int DATASIZE;
        public byte[] DATA;

        /// <summary>
        /// A read-only view of typeID; to change the value, set the typeID field.
        /// </summary>
        public ushort TYPEID
        {
            get { return typeID; }
        }
    }
}
