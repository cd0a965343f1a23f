/*
 * Combo box that puts back the last valid selection when the index turns negative, so the base
 * SelectedIndexChanged handling only runs for valid indexes; exceptions in the override are
 * swallowed.
 */
using System;
using ImageComboBox;


namespace DravaVel
{
    public class DispatcherImgComboBox : ImageComboBox.ImageComboBox
    {
        public int previousSelectedIndex = 0;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            try
            {
                if (this.SelectedIndex < 0)
                {
                    // Assigning SelectedIndex re-enters this override, so the base notification
                    // comes from that nested call.
                    this.SelectedIndex = previousSelectedIndex;
                    return;
                }
                else
                {
                    previousSelectedIndex = this.SelectedIndex;
                    base.OnSelectedIndexChanged(e);
                }
            }
            catch
            {
            }

        }
    }
}
