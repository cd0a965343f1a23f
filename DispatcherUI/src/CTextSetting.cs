/*
 * Holds text map key/value settings as a settable list.
 */
using System.Collections.Generic;

namespace DispatcherUI
{
    public class CTextSetting
    {
        public List<CMapTextSettings> TextMember { get; set; }
    }
}
