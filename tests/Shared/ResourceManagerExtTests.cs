using System.Drawing;
using System.IO;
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
    }
}
