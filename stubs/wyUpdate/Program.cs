// Stand-in for wyUpdate.exe, the updater the launcher (ProcessMonitorLibrary's DispatcherUpgrade) runs; not the real
// program. Its client file (client.wyc) holds the installed version as text; the server file
// (-server=<url or path>, or -proxy:<url> for LCMS) holds the latest version as text.
// With /justcheck it answers with the updater's exit codes: 0 up to date, 1 check failed, 2 update
// found. Without it, it "installs" the update by recording the new version in the client file of the
// folder being updated, the folder it is started in (the launcher starts a temp copy in its own working folder).
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace wyUpdate
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                string server = Argument(args, "-server=") ?? Argument(args, "-proxy:");
                string clientFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "client.wyc");
                Version latest = new Version(new WebClient().DownloadString(new Uri(server.Trim('"'))).Trim());
                Version installed = new Version(File.ReadAllText(clientFile).Trim());
                if (args.Contains("/justcheck"))
                {
                    return latest > installed ? 2 : 0;
                }
                Console.WriteLine("Updating {0} to {1} from {2} ({3})", installed, latest, server, Argument(args, "-updatepath="));
                File.WriteAllText(Path.Combine(Environment.CurrentDirectory, "client.wyc"), latest.ToString());
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        private static string Argument(string[] args, string name)
        {
            string arg = args.FirstOrDefault(a => a.StartsWith(name, StringComparison.OrdinalIgnoreCase));
            return arg == null ? null : arg.Substring(name.Length);
        }
    }
}
