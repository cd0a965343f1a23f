// Stand-in for the PTT server side ("CDE wrapper", CDEWrapper.exe) that the dispatcher console reaches
// over TCP. Not the real server: a small working replacement written from the console's own code (see
// PttServer.cs). It listens on 127.0.0.1 and takes server-side events (incoming call, presence change,
// IPA, missed call, ...) as line commands on stdin or on a control port.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace CDEWrapper
{
    public static class Program
    {
        /// <summary>
        /// Arguments: "d" (what the AppLauncher passes; ignored), --port=N, --control-port=N (0 = none),
        /// --data=file. Without them the appSettings of CDEWrapper.exe.config decide.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = int.Parse(Setting(args, "port", "CDEWrapperPort", "9700"));
            int controlPort = int.Parse(Setting(args, "control-port", "CDEWrapperControlPort", "9702"));
            string data = Setting(args, "data", "CDEWrapperDataFile", "CDEWrapperData.xml");
            if (!Path.IsPathRooted(data))
            {
                data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, data);
            }
            PttServer server = new PttServer(XDocument.Load(data).Root);
            server.Start(port);
            Console.WriteLine("CDEWrapper stand-in listening on 127.0.0.1:" + port + (controlPort > 0 ? ", control port " + controlPort : ""));
            if (controlPort > 0)
            {
                new Thread(() => server.ServeControl(controlPort)) { IsBackground = true }.Start();
            }
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                Console.WriteLine(server.Execute(line));
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static string Setting(string[] args, string option, string appSetting, string fallback)
        {
            string prefix = "--" + option + "=";
            string fromArgs = args.Where(a => a.StartsWith(prefix)).Select(a => a.Substring(prefix.Length)).LastOrDefault();
            return fromArgs ?? ConfigurationManager.AppSettings[appSetting] ?? fallback;
        }
    }
}
