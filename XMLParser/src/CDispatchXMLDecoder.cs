using System.IO; // For unmarshalling
using System.Xml; // For unmarshalling
using System.Xml.Serialization;
using Microsoft.Win32;

namespace XMLParser
{
	/// <summary>
	/// Decodes dispatcher XML messages into objects.
	/// </summary>
    public class CDispatchXMLDecoder
    {
        /// <summary>
        /// method to deserialize to object
        /// </summary>
        public T Deserialize<T>(string xml)
        {
		
            // Generic entry point: T must be a public type with a parameterless constructor for
            // XmlSerializer. A null xml makes the StringReader constructor throw.
            StringReader objStringReader = new StringReader(xml);
            XmlTextReader objXmlTextReader = new XmlTextReader(objStringReader);
            // DTDs are refused, so a message that declares one fails to read instead of expanding
            // entities.
            objXmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
            // With no resolver, external references in the XML are never fetched.
            objXmlTextReader.XmlResolver = null;
            
            T objtype ;
            

            // A new serializer is built on every call.
            XmlSerializer objXmlSerializer = new XmlSerializer(typeof(T));
            // Malformed XML, or a root that does not match T, makes Deserialize throw
            // InvalidOperationException. The readers below are then not closed by this method.
            objtype = (T) objXmlSerializer.Deserialize(objXmlTextReader);
            // The XML reader is closed before the string reader that it reads from.
            objXmlTextReader.Close();
            objStringReader.Close();
            return objtype;
        }  

    }
}
