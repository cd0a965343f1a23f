using System;
using System.Windows.Forms;

namespace AppLauncher
{
    public class BalloonMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public ToolTipIcon ToolTipIcon { get; set; }
        public int DisplayDuration { get; set; }

        private DateTime eventOccuredTime;

        /// <summary>
        /// Only the occurrence time is set here; title, text, icon and duration stay at their
        /// defaults until assigned.
        /// </summary>
        public BalloonMessage()
        {
            this.eventOccuredTime = DateTime.Now;
        }

        /// <summary>
        /// Event like Stop Local Server will come with a notification
        /// </summary>
        public BalloonMessage(string title, string text, System.Windows.Forms.ToolTipIcon toolTipIcon, int duration)
        {
            this.Title = title;
            this.Text = text;
            this.eventOccuredTime = DateTime.Now;
            // The duration argument is ignored; every notice gets 1000 so Windows does not close
            // the balloon before the launcher does.
            this.DisplayDuration = 1000; //very high value is taken for displayduration, self closing of ballon is hndled by applauncher not windows
            this.ToolTipIcon = toolTipIcon;
        }
    }
}
