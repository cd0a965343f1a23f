using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using BackupRestoreLibrary;
using DispatcherShared;

namespace PerUserUpgrade
{
    /// <summary>
    /// The per-machine to per-user upgrade: confirm, find the per-machine product, back up the data if
    /// wanted, uninstall the per-machine product (Windows Installer) and start the per-user
    /// installation through LanguageSelector. The process ends with the installation's exit code.
    /// </summary>
    public class Form1 : Form
    {
        public enum DispatcherLanguage
        {
            English = 1033,
            CanadianFrench = 3084
        }

        private const string DispatcherUpgradeCode = "{41DFE16D-CA42-40FE-8298-652E84AF9391}";

        [DllImport("msi.dll")]
        private static extern uint MsiEnumRelatedProducts(string lpUpgradeCode, uint dwReserved, uint lProductIndex, StringBuilder lpProductBuf);

        [DllImport("msi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int MsiGetProductInfo(string product, string property, StringBuilder valueBuf, ref int cchValueBuf);

        private string _folder;
        private LanguageStringBuilder _strings;
        private ProgressManager _progressManager;
        private Label lblMessage = new Label();

        public Form1(string folder)
        {
            _folder = folder;
            _strings = new LanguageStringBuilder(folder);
            _progressManager = new ProgressManager(this);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(400, 60);
            lblMessage.SetBounds(12, 20, 376, 20);
            this.Controls.Add(lblMessage);
            // Upgrade only starts once the form is on screen, so its message boxes have a visible
            // owner. It ends the process, so the form never returns to normal use.
            this.Shown += (sender, e) => Upgrade();
        }

        /// <summary>
        /// The first product installed under the upgrade code; empty when there is none or Windows
        /// Installer can't be asked.
        /// </summary>
        public static string EnumRelatedProducts(string upgradeCode)
        {
            // A product code is a braced GUID of 38 characters, plus one for the terminating null.
            StringBuilder productCode = new StringBuilder(39);
            try
            {
                // Index 0 asks for the first related product. Any nonzero result, including "no
                // more items", gives the empty string.
                return MsiEnumRelatedProducts(upgradeCode, 0, 0, productCode) == 0 ? productCode.ToString() : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static string GetProductInfo(string productCode, string property)
        {
            StringBuilder value = new StringBuilder(1024);
            int size = value.Capacity + 1;
            MsiGetProductInfo(productCode, property, value, ref size);
            return value.ToString();
        }

        private string GetText(string key)
        {
            return _strings.DefaultDictionary[key];
        }

        private bool Confirm(string key)
        {
            return MessageBox.Show(this, GetText(key + "_Msg"), GetText(key + "_Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void Upgrade()
        {
            // Stays -1 when RunUpgrade throws, so a failure never exits with 0.
            int exitCode = -1;
            try
            {
                exitCode = RunUpgrade();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, GetText("UpgradeFailure_Caption"));
            }
            // Runs on every path, cancel included. The caller gets RunUpgrade's result as the
            // process exit code.
            Environment.Exit(exitCode);
        }

        private int RunUpgrade()
        {
            // The language the per-machine product was used in; English when it can't be read.
            LanguageCode language;
            // TryParse also accepts numeric text that names no member, for example "7", so
            // IsDefined has to confirm the value.
            bool isLanguageKnown = Enum.TryParse(Program.ReadRegistry("Software\\Brinetec Networks\\Dispatch Console", "Language"), out language)
                                   && Enum.IsDefined(typeof(LanguageCode), language);
            _strings.SetDictionary(isLanguageKnown ? language : LanguageCode.English);
            if (!isLanguageKnown)
            {
                // The dictionary has already fallen back to English, so this notice appears in
                // English.
                MessageBox.Show(this, GetText("LanguageInfo"));
            }
            this.Text = GetText("RemovalConfirmation_Caption");
            lblMessage.Text = GetText("InitialMessage");
            if (!Confirm("RemovalConfirmation"))
            {
                return -1;
            }

            // The product is located before any backup, so no backup is taken when there is
            // nothing to uninstall.
            string productCode = EnumRelatedProducts(DispatcherUpgradeCode);
            if (string.IsNullOrEmpty(productCode))
            {
                MessageBox.Show(this, GetText("UnistallLocateFailure_Msg"), GetText("UnistallFailure_Caption"));
                return -1;
            }
            // Name and version are read now because Windows Installer no longer reports them after
            // the uninstall.
            string productName = GetProductInfo(productCode, "ProductName");
            string version = GetProductInfo(productCode, "VersionString");

            if (Confirm("BackUpConfirmation"))
            {
                _progressManager.ShowProgress("Backup", GetText("DataBackUpStarted"));
                int result = new BackupRestore().TakeCompleteDBBackup(SharedProperties.PGDatabaseName, Path.Combine(_folder, "DataBackup.backup"), SharedProperties.PGPassword);
                _progressManager.StopShowingCommand("Backup", true);
                // 0 means the backup succeeded. After a failed backup the user chooses whether to
                // uninstall anyway.
                if (result == 0)
                {
                    MessageBox.Show(this, GetText("Data_backupSuccess"));
                }
                else if (!Confirm("Data_BackupError"))
                {
                    return -1;
                }
            }

            // Checked after the backup, which does not need elevation. A user without admin rights
            // keeps the backup, but the product stays installed.
            if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                MessageBox.Show(this, string.Format(GetText("AdminUnInstall"), productName, version), GetText("UnistallFailure_Caption"));
                return -1;
            }
            _progressManager.ShowProgress("Uninstall", string.Format(GetText("DispatchUninstallStarted"), productName, version));
            // /x removes the product and /qb shows only basic installer UI. Waiting keeps the
            // steps in order.
            using (Process uninstall = Process.Start("msiexec.exe", "/x " + productCode + " /qb"))
            {
                uninstall.WaitForExit();
                _progressManager.StopShowingCommand("Uninstall", true);
                if (uninstall.ExitCode != 0)
                {
                    MessageBox.Show(this, GetText("UnistallFailure_Msg"), GetText("UnistallFailure_Caption"));
                    // A nonzero msiexec code becomes this process's exit code, and the install
                    // does not run.
                    return uninstall.ExitCode;
                }
            }
            MessageBox.Show(this, string.Format(GetText("DispatchUnistallSuccess"), productName, version));

            _progressManager.ShowProgress("Install", string.Format(GetText("DispatchInstallStarted"), productName));
            // The folder is quoted so that paths with spaces arrive as a single argument.
            using (Process install = Process.Start(Path.Combine(_folder, "LanguageSelector.exe"), "\"" + _folder + "\" 0"))
            {
                install.WaitForExit();
                // The installer's exit code is passed through as this process's result.
                return install.ExitCode;
            }
        }
    }
}
