/*
 * Owner-drawn list box that paints each ListBoxItem's image from the assigned ImageList and then
 * its text, or only the text when the item has no image. If the cast to ListBoxItem or the image
 * drawing throws, the item is drawn from its ToString text instead, or from the control's Text
 * when there is no item index.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DravaVel
{
    public class ImageListBox : ListBox
    {
        ImageList _imageList;
        public ImageList ImageList { 
            get
            {
                return _imageList; 
            }
            set
            {
                _imageList = value;
            }
        }

        public ImageListBox()
        {
            // OwnerDrawFixed makes the list box call OnDrawItem for every item at one fixed item
            // height, so all painting happens below.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // background and frame
            e.DrawBackground();
            e.DrawFocusRectangle();

            ListBoxItem item;
            Rectangle bounds = e.Bounds;
            Size size = _imageList.ImageSize;

            try
            {
                item = (ListBoxItem)this.Items[e.Index];
                if (item.ImageIndex != -1)
                {
                    ImageList.Draw(e.Graphics, bounds.Left, bounds.Top, item.ImageIndex);

                    // The text starts one image width to the right; with 16-pixel images it begins
                    // at bounds.Left + 16.
                    e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(e.ForeColor), bounds.Left + size.Width, bounds.Top);
                }
                else
                    e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(e.ForeColor), bounds.Left, bounds.Top);
            }
            catch 
            {
                if (e.Index != -1)
                    e.Graphics.DrawString(this.Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), bounds.Left, bounds.Top);
                else
                    e.Graphics.DrawString(this.Text, e.Font, new SolidBrush(e.ForeColor), bounds.Left, bounds.Top);
            }

            base.OnDrawItem(e);
        }
    }
}
