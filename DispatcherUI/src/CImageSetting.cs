/*
 * Holds image map key/value settings in a list that the constructor creates empty.
 */
using System.Collections.Generic;

namespace DispatcherUI
{
    public class CImageSetting
    {
        public List<CImageMapSettings> ImageMember { get; set; }
        public CImageSetting()
        {
            ImageMember = new List<CImageMapSettings>();
        }
    }
}
