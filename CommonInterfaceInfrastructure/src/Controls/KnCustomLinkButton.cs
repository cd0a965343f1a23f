using System.Windows.Forms;

namespace DispatcherUI
{
    /// <summary>
    /// A link label that screen readers announce as a push button (the console's settings and the archival
    /// viewer use it for "open folder" links).
    /// </summary>
    public class KnCustomLinkButton : LinkLabel
    {
        public KnCustomLinkButton()
        {
            AccessibleRole = AccessibleRole.PushButton;
        }
    }
}
