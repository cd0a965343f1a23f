/*
 * Stops the image combo box from being left without a selection by restoring the last valid index.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using ImageComboBox;


namespace ArchivalViewer
{
    public class DispatcherImgComboBox : ImageComboBox.ImageComboBox
    {
        public int previousSelectedIndex;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            try
            {
                if (this.SelectedIndex < 0)
                {
                    // This assignment re-enters the override with a valid index, which raises the
                    // base event; any exception is swallowed.
                    this.SelectedIndex = previousSelectedIndex;
                    return;
                }
                previousSelectedIndex = this.SelectedIndex;
                base.OnSelectedIndexChanged((EventArgs)e);
            }
            catch
            { }
        }
    }
}
