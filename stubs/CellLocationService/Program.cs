// Stand-in for the cell-location HTTP service that the console's HTTP client asks for the position of a
// serving cell. Not the real service: a small HttpListener on 127.0.0.1 that resolves cells from a data file.
//   GET /cell?mcc=404&mnc=45&lac=1234&cellid=5678 -> 200 {"mcc":"404","mnc":"45","lac":"1234","cellid":"5678","lat":12.9352,"lon":77.6245}
//   unknown cell -> 404 {"error":"unknown cell"}; missing parameter -> 400; GET / -> 200 "OK" (reachability).
// Port: --port=N, else appSetting CellLocationPort; data file: --data=file, else appSetting CellLocationDataFile.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace CellLocationService
{
    public static class Program
    {
        private static readonly string[] Keys = { "mcc", "mnc", "lac", "cellid" };

        public static int Main(string[] args)
        {
            string port = Setting(args, "port", "CellLocationPort", "9701");
            string data = Setting(args, "data", "CellLocationDataFile", "CellLocations.xml");
            if (!Path.IsPathRooted(data))
            {
                data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, data);
            }
            XElement[] cells = XDocument.Load(data).Root.Elements("cell").ToArray();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("CellLocationService stand-in listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                int status = 200;
                string body = "OK", type = "text/plain";
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                if (path == "/cell")
                {
                    string[] asked = Keys.Select(k => context.Request.QueryString[k]).ToArray();
                    XElement cell = cells.FirstOrDefault(c => Keys.Select((k, i) => (string)c.Attribute(k) == asked[i]).All(same => same));
                    type = "application/json";
                    if (asked.Any(string.IsNullOrEmpty)) { status = 400; body = "{\"error\":\"mcc, mnc, lac and cellid are required\"}"; }
                    else if (cell == null) { status = 404; body = "{\"error\":\"unknown cell\"}"; }
                    else
                    {
                        body = string.Format(CultureInfo.InvariantCulture, "{{{0},\"lat\":{1},\"lon\":{2}}}",
                            string.Join(",", Keys.Select((k, i) => "\"" + k + "\":\"" + asked[i] + "\"")), (double)cell.Attribute("lat"), (double)cell.Attribute("lon"));
                    }
                }
                else if (path != "")
                {
                    status = 404; body = "not found";
                }
                Console.WriteLine(context.Request.Url.PathAndQuery + " -> " + status);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Setting(string[] args, string option, string appSetting, string fallback)
        {
            string prefix = "--" + option + "=";
            string fromArgs = args.Where(a => a.StartsWith(prefix)).Select(a => a.Substring(prefix.Length)).LastOrDefault();
            return fromArgs ?? ConfigurationManager.AppSettings[appSetting] ?? fallback;
        }
    }
}
