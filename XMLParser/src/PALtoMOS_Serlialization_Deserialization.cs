/*
 * Describes a play audio tone request for XmlSerializer: a header and a body with one tone element
 * whose path attribute names the tone.
 */
using System;
using System.Xml.Serialization;

namespace XMLParser
{
    #region PlayAudioToneRequest  formet 
    [XmlRoot("kn_poc_dispatcher")]
    public class PlayAudioToneRequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization _header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public PlayAudioToneBody _playAudioToneBody = new PlayAudioToneBody();
    }

    public class PlayAudioToneBody
    {
        [XmlElement("tone")]
        public PlayTone _tone = new PlayTone();
    }

    public class PlayTone
    {
        /// <summary>
        /// A null Path drops the attribute and leaves an empty tone element.
        /// </summary>
        [XmlAttribute("path")]
        public string Path { get; set; }
    }
    #endregion

}
