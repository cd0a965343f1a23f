/*
 * Describes the group-change notification that XmlSerializer reads under the kn_poc_dispatcher
 * root, with a notify header that carries only msg-type. Added, modified, deleted and member-count
 * changes share one group-list shape. Name, supervisory and member updates each use their own
 * shape, and member updates nest per group into name, added, deleted and supervisory member lists.
 * Field initializers pre-create the single objects, but every list is an array property that stays
 * null when its wrapper element is absent, so readers must null-check the arrays.
 */
using System;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CGroupModified
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization header = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CGroupModifiedBody getGroupModifiedBody = new CGroupModifiedBody();
    }

    /// <summary>
    /// Every field is created up front, so a notification that carries only some kinds of change
    /// still yields non-null objects for the rest. A kind that is missing shows up as a null array
    /// inside its object.
    /// </summary>
    public class CGroupModifiedBody
    {
        [XmlElement("groups_added")]
        public GroupModified groupAdded = new GroupModified();
        [XmlElement("groups_modified")]
        public GroupModified groupModified = new GroupModified();
        [XmlElement("groups_deleted")]
        public GroupModified groupDeleted = new GroupModified();
        [XmlElement("groups_name_change")]
        public GroupNameChangeInfo groupNameChangeInfo = new GroupNameChangeInfo();
        [XmlElement("groups_supervisory_change")]
        public GroupPrivilageChangeInfo groupPrivilageChangeInfo = new GroupPrivilageChangeInfo();
        [XmlElement("groups_member_updated")]
        public GroupMemberModifiedInfo groupModifiedInfo = new GroupMemberModifiedInfo();
        [XmlElement("groups_mem_count_change")]
        public GroupModified groupMemberCountChangeInfo = new GroupModified();
    }

    public class GroupNameChangeInfo
    {
        /// <summary>
        /// Reads &lt;groups&gt;&lt;group/&gt;&lt;/groups&gt; into GroupsNameChange items; the array
        /// stays null if groups_name_change has no groups child.
        /// </summary>
        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(GroupsNameChange))]
        public GroupsNameChange[] GroupNameChange { get; set; }
    }

    public class GroupPrivilageChangeInfo
    {

        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(GroupsPrivilageChange))]
        public GroupsPrivilageChange[] GroupPrivilageChange { get; set; }
    }

    /// <summary>
    /// The id attribute lands in Uri and the group-privilege attribute lands in Name.
    /// </summary>
    public class GroupsPrivilageChange
    {
        [XmlAttribute("id")]
        public string Uri { get; set; }
        [XmlAttribute("group-privilege")]
        public string Name { get; set; }
    }


    public class GroupMemberModifiedInfo
    {
        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(GroupMemberInfo))]
        public GroupMemberInfo[] GroupMembers { get; set; }
    }

    /// <summary>
    /// The group id is an attribute. The four nested change objects are pre-created, so only their
    /// member arrays show which changes this group actually carries.
    /// </summary>
    public class GroupMemberInfo
    {
        [XmlAttribute("id")]
        public string GroupID { get; set; }
        [XmlElement("group_member_name_change")]
        public GroupMemberNameChange groupMemberNameChange = new GroupMemberNameChange();
        [XmlElement("group_member_added")]
        public GroupMemberAdded groupMemberAdded = new GroupMemberAdded();
        [XmlElement("group_member_deleted")]
        public GroupMemberDeleted groupMemberDeleted = new GroupMemberDeleted();
        [XmlElement("group_member_supervisory_change")]
        public GroupMemberPrivilageChange groupMemberPrivilageChange = new GroupMemberPrivilageChange();
    }

    public class GroupMemberNameChange
    {
        [XmlArray("members")]
        [XmlArrayItem("member", typeof(MemberNameChangeInfo))]
        public MemberNameChangeInfo[] MemberNameChange { get; set; }
    }

    public class GroupMemberAdded
    {
        [XmlArray("members")]
        [XmlArrayItem("member", typeof(MemberAddedInfo))]
        public MemberAddedInfo[] MemberAdded { get; set; }
    }

    /// <summary>
    /// Only uri is an attribute and the rest are child elements; any missing one leaves its string
    /// null.
    /// </summary>
    public class MemberAddedInfo
    {
        [XmlAttribute("uri")]
        public string Uri { get; set; }
        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("memtype")]
        public string Memtype { get; set; }
        [XmlElement("presence")]
        public string Presence { get; set; }
        [XmlElement("member-privilege")]
        public string MemberPrivilege { get; set; }
        [XmlElement("client-type")]
        public string ClientType { get; set; }
        [XmlElement("member-corp")]
        public string MemberCorp { get; set; }
    }

    public class GroupMemberDeleted
    {
        [XmlArray("members")]
        [XmlArrayItem("member", typeof(MemberDeletedInfo))]
        public MemberDeletedInfo[] MemberDeleted { get; set; }
    }

    /// <summary>
    /// A deleted member is identified by its uri attribute alone.
    /// </summary>
    public class MemberDeletedInfo
    {
        [XmlAttribute("uri")]
        public string Uri { get; set; }
    }

    public class GroupMemberPrivilageChange
    {
        [XmlArray("members")]
        [XmlArrayItem("member", typeof(MemberPrevilageChangeInfo))]
        public MemberPrevilageChangeInfo[] MemberPrevilageChange { get; set; }
    }

    /// <summary>
    /// This one shape serves groups_added, groups_modified, groups_deleted and
    /// groups_mem_count_change, so the same class reads all four lists.
    /// </summary>
    public class GroupModified
    {
        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(CGroupModifiedInfo))]
        public CGroupModifiedInfo[] groupModified { get; set; }
    }
    /// <summary>
    /// The group id and group-mem-count come from attributes, while member-count is a separate
    /// child element. The two counts map to different properties, and this code does not reconcile
    /// them.
    /// </summary>
    public class CGroupModifiedInfo
    {
        [XmlAttribute("id")]
        public string GroupID { get; set; }
        [XmlAttribute("group-mem-count")]
        public string GrpMemberCount { get; set; }
        [XmlElement("name")]
        public string GroupName { get; set; }
        [XmlElement("type")]
        public string GroupType { get; set; }
        [XmlElement("status")]
        public string GroupStatus { get; set; }
        [XmlElement("member-count")]
        public string MemberCount { get; set; }
        [XmlElement("group-attr-type")]
        public string GroupAttrType { get; set; }
        [XmlElement("group-privilege")]
        public string GroupPrivilege { get; set; }
        [XmlArray("members")]
        [XmlArrayItem("member", typeof(CMembersInfo))]
        public CMembersInfo[] groupMemberDetails { get; set; }
        /// <summary>
        /// This property has no XML attribute, so XmlSerializer maps it by default to a
        /// deletedGroupMemberDetails element whose items are string elements. It is not filled from
        /// the members list above.
        /// </summary>
        public string[] deletedGroupMemberDetails { get; set; }
    }
}
