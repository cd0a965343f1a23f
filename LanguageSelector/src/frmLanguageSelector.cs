using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LanguageSelector
{
    /// <summary>
    /// Asks which language to install the product in. LanguageCode is the chosen Windows LCID
    /// ("1033" English, "3084" Canadian French).
    /// </summary>
    public class frmLanguageSelector : Form
    {
        private ComboBox cmbLanguage = new ComboBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        /// <summary>
        /// The window title is the product name (ApplicationName) from LanguageSelector.exe.config in
        /// the launch folder.
        /// </summary>
        public frmLanguageSelector(string launchPath)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            // The config file is looked up in launchPath, which need not be the folder of the
            // running executable.
            map.ExeConfigFilename = Path.Combine(launchPath, "LanguageSelector.exe.config");
            KeyValueConfigurationElement applicationName = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings["ApplicationName"];
            // If the ApplicationName key is missing, the window title falls back to "Setup".
            this.Text = applicationName == null ? "Setup" : applicationName.Value;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(320, 110);

            Label lblLanguage = new Label();
            lblLanguage.Text = "Select the language of the installation:";
            lblLanguage.SetBounds(12, 12, 296, 20);
            cmbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbLanguage.SetBounds(12, 36, 296, 21);
            cmbLanguage.Items.AddRange(new object[] { "English (United States)", "Français (Canada)" });
            // Index 0 is preselected and DropDownList allows no typed text, so there is always a
            // selection and LanguageCode defaults to English.
            cmbLanguage.SelectedIndex = 0;
            btnOK.Text = "OK";
            btnOK.SetBounds(152, 74, 75, 23);
            // With DialogResult set, either button closes the dialog when it is shown with
            // ShowDialog. Enter and Esc reach them through AcceptButton and CancelButton.
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.Text = "Cancel";
            btnCancel.SetBounds(233, 74, 75, 23);
            btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.Controls.AddRange(new Control[] { lblLanguage, cmbLanguage, btnOK, btnCancel });
        }

        public string LanguageCode
        {
            // Any index other than 1 gives the English code, so the items must stay in the order
            // English first, French second.
            get { return (cmbLanguage.SelectedIndex == 1 ? LanguageHelper.CannedianFrenchLanguageCode : LanguageHelper.EnglishLanguageCode).ToString(); }
        }
    }
}
