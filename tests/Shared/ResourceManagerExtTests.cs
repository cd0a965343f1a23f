using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.Shared
{
    public class ResourceManagerExtTests
    {
        [Fact]
        public void ReadsStringsAndImagesAndGivesNullForUnknownKeys()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ResourceManagerExtTests");
            Directory.CreateDirectory(Path.Combine(folder, "Images"));
            using (Bitmap bitmap = new Bitmap(3, 2))
            {
                bitmap.Save(Path.Combine(folder, "Images", "Splash.png"));
            }
            string file = Path.Combine(folder, "Resources-en-US.xml");
            File.WriteAllText(file, "<root><data name=\"txtWarning\"><value>Warning</value></data>" +
                "<data name=\"Splash\" type=\"image\"><value>Images/Splash.png</value></data></root>");

            ResourceManagerExt resources = new ResourceManagerExt(file);

            Assert.Equal("Warning", resources.GetString("txtWarning"));
            Image image = (Image)resources.GetObject("Splash");
            Assert.Equal(new Size(3, 2), image.Size);
            Assert.Null(resources.GetString("txtMissing"));
            Assert.Null(resources.GetObject("Missing"));
        }

        [Fact]
        public void ShippedEnglishFileLoads()
        {
            new ResourceManagerExt(SharedProperties.DefaultResourceFile);
        }

        [Fact]
        public void ShippedEnglishTextsOfMessageToastTooltipAndFeatureKeysAreNotTheKeySplitIntoWords()
        {
            // The words such a key's marker becomes when the key is split into words, e.g.
            // txtSendIPA_EmptySelection_mBox -> "Send IPA Empty Selection m".
            Dictionary<string, string> markers = new Dictionary<string, string> { { "_mBox", " m " }, { "TaskNotifier", " Task Notifier " }, { "ToolTip", " Tool Tip " }, { "PoC", " Po C " } };
            List<string> keysSplitIntoWords = XDocument.Load(SharedProperties.DefaultResourceFile).Root.Elements("data")
                .Where(d => markers.Any(m => ((string)d.Attribute("name")).Contains(m.Key) && (" " + (string)d.Element("value") + " ").Contains(m.Value)))
                .Select(d => (string)d.Attribute("name") + ": " + (string)d.Element("value")).ToList();
            Assert.Empty(keysSplitIntoWords);
        }
    }
}
