using System.Xml.Serialization;

namespace XMLParser
{
    /// <summary>
    /// Talk-group-scan (TGSc) requests: header plus a body of type T.
    /// </summary>
    public class TGScRequest<T> where T : new()
    {
        /// <summary>
        /// A null Version is left out of the output instead of being written as an empty attribute.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        /// <summary>
        /// The new() constraint is what allows this initializer. Body is never null after
        /// construction, so every request writes a body element. For TGScEmptyBody that element is
        /// empty.
        /// </summary>
        [XmlElement("body")]
        public T Body = new T();
    }

    public class TGScEmptyBody { }

    public class TGScModeBody
    {
        [XmlElement("mode")]
        public int Mode { get; set; }
    }

    public class TGScListIdBody
    {
        [XmlElement("tgsc-list-id")]
        public string TGScListId { get; set; }
    }

    public class TGScGroupCountBody
    {
        /// <summary>
        /// This uses the same wire name as TGScListIdBody. Only the element name reaches the XML,
        /// not the property name.
        /// </summary>
        [XmlElement("tgsc-list-id")]
        public string TGScListID { get; set; }
    }

    public class TGScGroupsBody
    {
        [XmlElement("tgsc-list-id")]
        public string TGScListId { get; set; }

        /// <summary>
        /// Not computed from GroupInfo. A caller that fills GroupInfo must set this as well, or 0
        /// is sent.
        /// </summary>
        [XmlElement("groups-count")]
        public int GroupsCount { get; set; }

        /// <summary>
        /// A null array drops the groups element entirely. An empty array writes an empty groups
        /// element.
        /// </summary>
        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(TGScGroup))]
        public TGScGroup[] GroupInfo { get; set; }
    }

    public class TGScCreateBody
    {
        [XmlElement("list-name")]
        public string ListName { get; set; }

        [XmlElement("groups-count")]
        public int GroupsCount { get; set; }

        [XmlElement("is-active")]
        public int IsActive { get; set; }

        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(TGScGroup))]
        public TGScGroup[] GroupInfo { get; set; }
    }

    /// <summary>
    /// Every request uses this same root, so the root alone cannot tell one request from another.
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")] public class TGScConfigReq : TGScRequest<TGScEmptyBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class TGScModeReq : TGScRequest<TGScEmptyBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class GetNumofTGScListsReq : TGScRequest<TGScEmptyBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class GetAllTGScListsReq : TGScRequest<TGScEmptyBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class GetNumberOfGroupsInTGScListReq : TGScRequest<TGScGroupCountBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class GetTGScListReq : TGScRequest<TGScListIdBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class DeleteTGScListReq : TGScRequest<TGScListIdBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class SetTGScModeReq : TGScRequest<TGScModeBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class CreateTGScListReq : TGScRequest<TGScCreateBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class AddGroupToTGScListReq : TGScRequest<TGScGroupsBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class UpdateGroupToTGScListReq : TGScRequest<TGScGroupsBody> { }
    [XmlRoot("kn_poc_dispatcher")] public class RemoveGroupsFromTGScListReq : TGScRequest<TGScGroupsBody> { }

    /// <summary>
    /// TGSc responses and notifies share one body; each message fills the parts it carries.
    /// </summary>
    public class TGScResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public TGScResponseBody Body = new TGScResponseBody();
    }

    /// <summary>
    /// Status, Config and TGScList start out as objects. A message without those elements therefore
    /// deserializes them as defaults, not null. The int fields read 0 when absent, which looks the
    /// same as a sent 0. TGScLists stays null when absent.
    /// </summary>
    public class TGScResponseBody
    {
        [XmlElement("status")]
        public Status Status = new Status();

        [XmlElement("config")]
        public TGScConfig Config = new TGScConfig();

        [XmlElement("mode")]
        public int Mode { get; set; }

        [XmlElement("list-count")]
        public int ListCount { get; set; }

        [XmlElement("group-count")]
        public int GroupCount { get; set; }

        [XmlElement("tgsc-list")]
        public TGScList TGScList = new TGScList();

        [XmlArray("tgsc-lists")]
        [XmlArrayItem("tgsc-list", typeof(TGScList))]
        public TGScList[] TGScLists { get; set; }
    }

    public class TGScConfig
    {
        [XmlElement("default-group-priority")]
        public int DefaultGroupPriority { get; set; }

        /// <summary>
        /// Only the xsd boolean forms (true, false, 1, 0) deserialize. Any other text throws.
        /// </summary>
        [XmlElement("is-edit-enabled")]
        public bool IsEditEnabled { get; set; }

        [XmlElement("max-groups")]
        public int MaxGroups { get; set; }

        [XmlElement("max-priority")]
        public int MaxPriority { get; set; }

        [XmlElement("max-scan-lists")]
        public int MaxScanLists { get; set; }
    }

    public class TGScList
    {
        [XmlElement("tgsc-list-id")]
        public string TGScListId { get; set; }

        [XmlElement("group-count")]
        public int GroupCount { get; set; }

        [XmlElement("is-active")]
        public int IsActive { get; set; }

        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(TGScGroup))]
        public TGScGroup[] GroupInfo = new TGScGroup[0];
    }

    public class TGScGroup
    {
        [XmlAttribute("id")]
        public string GroupID { get; set; }

        /// <summary>
        /// Kept as text, so nothing here checks that it is a number.
        /// </summary>
        [XmlElement("priority")]
        public string Priority { get; set; }
    }

    /// <summary>
    /// Responses and notifies share this root and one body type. Deserializing a message into the
    /// wrong class of this set therefore still succeeds.
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")] public class TGScConfigResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class TGScModeResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class GetNumofTGScListsResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class GetNumberOfGroupsInTGScListResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class GetTGScListResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class GetAllTGScListsResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class SetTGScModeResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class SetTGScModeNotify : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class CreateTGScListResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class CreateTGScListNotify : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class DeleteTGScListResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class DeleteTGScListNotify : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class AddGroupToTGScListResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class AddGroupToTGScListNotify : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class UpdateGroupToTGScListResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class UpdateGroupToTGScListNotify : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class RemoveGroupsFromTGScListResp : TGScResponse { }
    [XmlRoot("kn_poc_dispatcher")] public class RemoveGroupsFromTGScListNotify : TGScResponse { }
}
