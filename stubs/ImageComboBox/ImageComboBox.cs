// Stand-in for the third-party ImageComboBox control (no package serves it): a WinForms ComboBox
// that draws each item's image from an ImageList in front of its text.
using System.Drawing;
using System.Windows.Forms;

namespace ImageComboBox
{
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem()
        {
            ImageIndex = -1;
        }

        public ImageComboBoxItem(object item) : this()
        {
            Item = item;
        }

        public string Text { get; set; }
        public int ImageIndex { get; set; }
        public object Item { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class ImageComboBox : ComboBox
    {
        public ImageComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public ImageList ImageList { get; set; }

        /// <summary>
        /// Pixels left free before each item's image.
        /// </summary>
        public int Indent { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                ImageComboBoxItem imageItem = item as ImageComboBoxItem;
                int textLeft = e.Bounds.Left + Indent;
                if (imageItem != null && ImageList != null && imageItem.ImageIndex >= 0 && imageItem.ImageIndex < ImageList.Images.Count)
                {
                    // An image taller than the row is drawn scaled down to the row's height.
                    int side = System.Math.Min(ImageList.ImageSize.Height, e.Bounds.Height);
                    e.Graphics.DrawImage(ImageList.Images[imageItem.ImageIndex], new Rectangle(textLeft, e.Bounds.Top, side * ImageList.ImageSize.Width / ImageList.ImageSize.Height, side));
                    textLeft += side * ImageList.ImageSize.Width / ImageList.ImageSize.Height;
                }
                using (Brush brush = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(GetItemText(item), e.Font, brush, textLeft, e.Bounds.Top);
                }
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
