using System.Windows.Forms;

namespace DispatcherUI
{
    /// <summary>
    /// One collapsible section of the settings panel: the content panel and the button that
    /// expands and collapses it.
    /// </summary>
    public class CollapsablePanel
    {
        public CollapsablePanel(Panel panelName, Button btnBoxName)
        {
            PanelName = panelName;
            BtnBoxName = btnBoxName;
        }

        public Panel PanelName { get; private set; }
        public Button BtnBoxName { get; private set; }
    }
}
