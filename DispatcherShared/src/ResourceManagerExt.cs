using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Xml;

namespace DispatcherShared
{
    /// <summary>
    /// A ResourceManager over one XML resource file (Resources-&lt;culture&gt;.xml):
    /// <code>
    /// &lt;root&gt;
    ///   &lt;data name="txtKey"&gt;&lt;value&gt;Text&lt;/value&gt;&lt;/data&gt;
    ///   &lt;data name="Splash" type="image"&gt;&lt;value&gt;Images/Splash.png&lt;/value&gt;&lt;/data&gt;
    ///   &lt;data name="AppIcon" type="icon"&gt;&lt;value&gt;Images/AppIcon.ico&lt;/value&gt;&lt;/data&gt;
    /// &lt;/root&gt;
    /// </code>
    /// Image and icon paths are relative to the XML file's folder. An unknown key gives null, as
    /// with any ResourceManager.
    /// </summary>
    public class ResourceManagerExt : ResourceManager
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _imageFiles = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _iconFiles = new Dictionary<string, string>();

        /// <summary>
        /// Reads the resource file of the language chosen in the database (SharedProperties.ResourcePath).
        /// </summary>
        public ResourceManagerExt()
            : this(SharedProperties.ResourcePath)
        {
        }

        public ResourceManagerExt(string xmlPath)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(xmlPath));
            XmlDocument document = new XmlDocument();
            document.Load(xmlPath);
            foreach (XmlElement data in document.SelectNodes("/root/data"))
            {
                XmlNode valueNode = data.SelectSingleNode("value");
                string value = valueNode == null ? string.Empty : valueNode.InnerText;
                string type = data.GetAttribute("type");
                Dictionary<string, string> entries = type == "image" ? _imageFiles : type == "icon" ? _iconFiles : _strings;
                entries[data.GetAttribute("name")] = entries == _strings ? value : Path.Combine(folder, value);
            }
        }

        public override string GetString(string name, CultureInfo culture)
        {
            string value;
            return _strings.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// A string, or a new Image or Icon read from its file on each call (callers may dispose it).
        /// </summary>
        public override object GetObject(string name, CultureInfo culture)
        {
            string value;
            if (_imageFiles.TryGetValue(name, out value))
            {
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(value)));
            }
            if (_iconFiles.TryGetValue(name, out value))
            {
                return new Icon(new MemoryStream(File.ReadAllBytes(value)));
            }
            return GetString(name, culture);
        }

        public override string GetString(string name)
        {
            return GetString(name, null);
        }

        public override object GetObject(string name)
        {
            return GetObject(name, null);
        }
    }
}
