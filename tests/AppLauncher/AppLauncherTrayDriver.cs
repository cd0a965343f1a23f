// Test driver, compiled at test time into AppLauncherTrayDriver.exe beside AppLauncher.exe (tests/AppLauncher/TrayTests).
// It runs the launcher's own Main in this process (the console accepts a parent whose name holds "AppLauncher") and
// clicks the tray menu as a user does: the file TrayClick.txt, written beside it, names a menu item of FrmAppLauncher,
// clicked once the file has been taken away (its standard input is left to the PTT server stand-in, which reads
// commands there); a box that asks Yes or No is answered Yes. Under Xvfb there is no tray to click the icon in.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

public static class AppLauncherTrayDriver
{
    [STAThread]
    public static void Main()
    {
        Assembly launcher = typeof(AppLauncher.FrmAppLauncher).Assembly;
        new Thread(() => Play(launcher)) { IsBackground = true }.Start();
        launcher.EntryPoint.Invoke(null, null);
    }

    private static void Play(Assembly launcher)
    {
        FieldInfo formField = launcher.GetType("AppLauncher.Program").GetField("frmAppLauncher", BindingFlags.NonPublic | BindingFlags.Static);
        string click = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TrayClick.txt");
        while (true)
        {
            Thread.Sleep(500);
            if (!File.Exists(click))
            {
                continue;
            }
            string item = File.ReadAllText(click).Trim();
            File.Delete(click);
            Form form = (Form)formField.GetValue(null);
            ToolStripItem menuItem = (ToolStripItem)typeof(AppLauncher.FrmAppLauncher).GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            form.BeginInvoke(new MethodInvoker(menuItem.PerformClick));
            try
            {
                for (int wait = 0; wait < 20; wait++)
                {
                    Thread.Sleep(500);
                    Button yes = (Button)form.Invoke(new Func<Button>(() => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible)
                        .SelectMany(f => f.Controls.OfType<Button>()).FirstOrDefault(b => b.Text.Replace("&", "") == "Yes")));
                    if (yes != null)
                    {
                        form.BeginInvoke(new MethodInvoker(yes.PerformClick));
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // The launcher has closed (Exit).
            }
            Console.WriteLine("STEP clicked " + item);
        }
    }
}
