using System;
using System.Xml.Serialization;
using Microsoft.Win32;
using XMLParser;

namespace XMLParser
{
	#region PUBLIC NOTIFY 	

	/// <summary>
	/// Ctructure for serializing and deserializing CONTACT MODIFIED in dispatcher, Dispatcher  informs contact name modified
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CContactModified
	{
		/// <summary>
		/// Constructor for CContactModified class
		/// </summary>
		public CContactModified()
		{}

        /// <summary>
        /// Version of the contact change notification. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }
		#region HEADER FOR CONTACT MODIFIED 
		/// <summary>
		/// header of ContactModified
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderNotifySerializationDeserialization tHeader = new HeaderNotifySerializationDeserialization();

		#endregion HEADER FOR CONTACT MODIFIED 

		#region BODY FOR CONTACT MODIFIED 
		/// <summary>
		/// body of ContactModified
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CContactModifiedBody tDispatcherBody = new CContactModifiedBody();

		#endregion BODY FOR CONTACT MODIFIED 

	}//End of CContactModified

	/// <summary>
	/// Structure of body for contact modified
	/// </summary>
	public class CContactModifiedBody
	{
		/// <summary>
		/// Constructor of CContactModifiedBody
		/// </summary>
		public CContactModifiedBody()
		{}

		/// <summary>
		/// array of members elements
		/// </summary>
		[XmlElement(ElementName = "contact_added")]
		public CModifiedContacts tAddedContacts = new CModifiedContacts();
		
		/// <summary>
		/// array of  members contacts.
		/// </summary>
		[XmlElement(ElementName = "contact_modified")]
		public CModifiedContacts tModifiedContacts = new CModifiedContacts();

		/// <summary>
		/// array of  members contacts.
		/// </summary>
		[XmlElement(ElementName = "contact_deleted")]
		public CModifiedContacts tDeletedContacts = new CModifiedContacts();		

	}//End of CContactModifiedBody


	/// <summary>
	/// Structure for member array 
	/// </summary>
	public class CModifiedContacts
	{
		/// <summary>
		/// Array of members 
		/// </summary>
		[XmlArray("members")]
		[XmlArrayItem("member", typeof(CMember))]// Mention the type of array items 
		public CMember[] MemberModified { get; set; }

	}//End of CModifiedContacts

		#endregion
}
