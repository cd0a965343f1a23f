using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace LoggerLayerDLL
{
    public class UserControl1 : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        public UserControl1()
        {
            InitializeComponent();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }

}
