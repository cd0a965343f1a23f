using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
        public void ShippedEnglishTextsOfMessageKeysAreNotTheKeySplitIntoWords()
        {
            // A key that names a message box, caption, header, toast, confirmation, error, failure, tooltip or feature
            // ships the text its caller shows, not its own words: a text of three or more words does not take all its
            // words from the key (txtErrBkpSpcNotAvailable -> "Err Bkp Spc Not Available", txtSendIPA_EmptySelection_mBox
            // -> "Send IPA Empty Selection m"), and a caption or header does not hold the word "Caption", "Header" or
            // "Title" (txtMessageBoxCaptionSubscriptionStatus -> "Caption Subscription Status").
            string[] markers = { "MessageBox", "MsgBox", "mBox", "Caption", "Header", "Toast", "TaskNotifier", "Confirm", "Err", "Fail", "ToolTip", "PoC" };
            Func<string, List<string>> words = text => Regex.Matches(text, "[A-Z]+(?![a-z])|[A-Z]?[a-z]+").Cast<Match>().Select(m => m.Value.ToLowerInvariant()).ToList();
            List<string> keysSplitIntoWords = XDocument.Load(SharedProperties.DefaultResourceFile).Root.Elements("data")
                .Where(d => d.Attribute("type") == null && markers.Any(((string)d.Attribute("name")).Contains))
                .Select(d => new { Key = (string)d.Attribute("name"), Text = (string)d.Element("value") })
                .Where(e => e.Key.Contains("Caption") || e.Key.Contains("Header")
                    ? words(e.Text).Intersect(new[] { "caption", "header", "hdr", "title" }).Any()
                    : words(e.Text).Count >= 3 && words(e.Text).All(words(e.Key).Contains))
                .Select(e => e.Key + ": " + e.Text).ToList();
            Assert.Empty(keysSplitIntoWords);
        }
    }
}
