using System;
using System.Xml.Serialization;


namespace XMLParser
{
	#region PUBLIC RESPONSE

	/// <summary>
	/// Ctructure for serializing and deserializing GET GROUP INFO in dispatcher, Dispatcher rcvs get group info response
	/// Dispatcher send request for get group info response to dispatcher.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CGetGroupInfoReqResponse
	{
		/// <summary>
		/// Constructor for CGetGroupInfoReqResponse class
		/// </summary>
		public CGetGroupInfoReqResponse()
		{}

        /// <summary>
        /// Version of the group info response. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

			#region HEADER FOR GETGROUPINFO
		/// <summary>
		/// Header of the group info response. The default instance stays when the element is
		/// missing.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

		#endregion GETGROUPINFO		

		#region BODY FOR GETGROUPINFO
		/// <summary>
		/// details to body.
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CGetGroupInfoReqRespBody tGetGroupInfoReqBody = new CGetGroupInfoReqRespBody();

		#endregion GETGROUPINFO

	}//End of CGetGroupInfoReqResponse

	/// <summary>
	/// Structure of body for group info response
	/// </summary>
	public class CGetGroupInfoReqRespBody
	{
		/// <summary>
		/// Constructor of CGetGroupInfoReqRespBody
		/// </summary>
		public CGetGroupInfoReqRespBody()
		{}

		/// <summary>
		/// to array
		/// </summary>
		[XmlArray("groups")]
		[XmlArrayItem("group", typeof(CGroupInfo))]// Mention the type of array items 
		public CGroupInfo[] groupInfo { get; set; }

		/// <summary>
		/// status element
		/// </summary>
		[XmlElement(ElementName = "status")]
		public CGetGroupInfoReqRespStatus tDispatcherStatus = new CGetGroupInfoReqRespStatus();

	}//End of CGetGroupInfoReqRespBody

	/// <summary>
	/// Structure of group info
	/// </summary>
	public class CGroupInfo
	{
		/// <summary>
		/// Constructor for CGroupInfo
		/// </summary>
		public CGroupInfo()
		{}

		/// <summary>
		/// ATTRIBUTE FOR ID
		/// </summary>
		[XmlAttribute("id")] 
		public string GroupID { get; set; }

		/// <summary>
		/// element for group name
		/// </summary>
		[XmlElement(ElementName = "name")]
		public string GroupName { get; set; }

		/// <summary>
		/// element for member type
		/// </summary>
		[XmlElement(ElementName = "memtype")]
		public string GroupType
		{
			// The member type is kept as text exactly as received.
			get;
			set;
		}

		/// <summary>
		/// element to represent the status
		/// </summary>
		[XmlElement(ElementName = "status")]
		public string GroupStatus
		{
			// Group status is a string, so any value the engine sends is accepted without
			// checking.
			get;
			set;
		}

		/// <summary>
		/// to know the number of member
		/// </summary>
		[XmlElement(ElementName = "member-count")]
		public string MemberCount
		{
			// The count is kept as text and is never converted here. Callers must parse it and
			// handle a missing value, which is null, or a non-numeric one.
			get;
			set;
		}

		/// <summary>
		/// to know the group attribute
		/// </summary>
		[XmlElement(ElementName = "group-attr-type")]
		public string GroupAttributeType
		{
			// The attribute type is kept as text exactly as received.
			get;
			set;
		}

		/// <summary>
		/// to know the group privilege
		/// </summary>
		[XmlElement(ElementName = "group-privilege")]
		public string GroupPrivilege
		{
			// The privilege is kept as text exactly as received.
			get;
			set;
		}

	}//End of CGroupInfo

	#endregion
}
