/*
 * Drives at most one splash form through static methods. ShowSplashScreen creates and shows the
 * form only when none exists, and sets its image, header and version. CloseSplashScreen closes the
 * form and clears the field, so the next show builds a new one. The update methods do nothing
 * while no splash is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppLauncher
{
    public delegate void ShowSplashScreenDelegate();
    public delegate void CloseSplashScreenDelegate();
    /// <summary>
    /// When no status or control is given, the message is reported as ErrorBlock on the Status
    /// control.
    /// </summary>
    public delegate void ShowSplashScreenProgressMessageDelegate(string message, SplashStatus status = SplashStatus.ErrorBlock, SplashScreenControl splashScreenControl = SplashScreenControl.Status);
    public enum SplashStatus { Info, ErrorContinue, ErrorBlock };
    public enum SplashScreenControl { Header, Version, Status, CopyWrite };
    public enum LanguageCode{ English = 1033, CanadianFrench = 3084};

    public static class SplashScreen
    {

        private static frmSplashScreen _frmSplashScreen = null;

        public static void ShowSplashScreen(Image image, string header, string version)
        {

            // A second call while a splash is open is ignored, including its image, header and
            // version.
            if (_frmSplashScreen == null)
            {
                _frmSplashScreen = new frmSplashScreen();
                _frmSplashScreen.picSplash.BackgroundImageLayout = ImageLayout.Stretch;
                _frmSplashScreen.picSplash.BackgroundImage = image;

                _frmSplashScreen.UpdateInfoOnSplashScreen(header, SplashStatus.Info, SplashScreenControl.Header);
                _frmSplashScreen.UpdateInfoOnSplashScreen(version, SplashStatus.Info, SplashScreenControl.Version);

                _frmSplashScreen.ShowSplashScreen();

            }
        }

        public static void CloseSplashScreen()
        {
            if (_frmSplashScreen != null)
            {
                _frmSplashScreen.CloseSplashScreen();
                // Clearing the field lets a later ShowSplashScreen create a new form.
                _frmSplashScreen = null;
            }
        }

        public static void UpdateSplashScreenImage(Image image)
        {
            if (_frmSplashScreen != null)
            {
                _frmSplashScreen.picSplash.BackgroundImageLayout = ImageLayout.Stretch;
                _frmSplashScreen.picSplash.BackgroundImage = image;
            }
        }
        public static void UdpateStatusText(string Text, SplashStatus status, SplashScreenControl splashScreenControl = SplashScreenControl.Status)
        {
            // Updates made before a splash is shown or after it is closed are dropped without
            // error.
            if (_frmSplashScreen != null)
            {
                _frmSplashScreen.UpdateInfoOnSplashScreen(Text, status, splashScreenControl);
            }
        }
    }
}
