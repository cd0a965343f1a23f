/*
 * Values shared across the process by the validators. InstallationPath is the parent of the folder
 * holding this assembly, so C:\App\bin\x.dll gives C:\App.
 */
using System.IO;
using System.Reflection;

namespace DispatchValidator
{
    public static class Helper
    {
        public static string Mapversion = "";
        public static string Appversion = "";
        public static string InstallationPath = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)).FullName;
        public static string LogFileName = "";
        public static string LogFilePath = "";
    }
}
