/*
 * Holds the image, text, numeric priority, index and visibility flag describing one priority list
 * entry; new entries start visible.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;

using DeviceMonitor;

#endregion


namespace DispatcherUI
{
    public class PriorityListDetails
    {
        #region Public Properties

        public Image PriorityImage { get; set; }
        public string PriorityText { get; set; }

        public int Priority { get; set; }
        public int Index { get; set; }

        public bool IsVisible { get; set; }

        #endregion

        #region Constructors (1)

        public PriorityListDetails()
        {
            // The other properties keep their default null or zero, so visibility is the only one
            // set here.
            IsVisible = true;
        }

        #endregion
    }
}
