/*
 * Provides a Button whose OnAccessibilityChange tells accessibility clients that its state and
 * name have changed.
 */
using System.Windows.Forms;

namespace DispatcherUI
{
    public class KnCustomControls
    {
        public class KnCustomButton : System.Windows.Forms.Button
        {
            public void OnAccessibilityChange()
            {

                this.AccessibilityNotifyClients(AccessibleEvents.StateChange, -1);
                this.AccessibilityNotifyClients(AccessibleEvents.NameChange, -1);
            }
        }
    }
}
