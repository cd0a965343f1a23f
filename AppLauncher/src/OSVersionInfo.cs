using System;
using Microsoft.Win32;

namespace AppLauncher
{
    /// <summary>
    /// The operating system facts the launcher logs at start.
    /// </summary>
    public static class OSVersionInfo
    {
        public static string Name
        {
            get { return Environment.OSVersion.VersionString; }
        }

        /// <summary>
        /// The Windows edition (e.g. Professional); empty where the registry does not name it.
        /// </summary>
        public static string Edition
        {
            get { return Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "EditionID", string.Empty)); }
        }

        public static string ServicePack
        {
            get { return Environment.OSVersion.ServicePack; }
        }

        public static string VersionString
        {
            get { return Environment.OSVersion.Version.ToString(); }
        }

        public static int ProcessorBits
        {
            get { return Environment.Is64BitOperatingSystem ? 64 : 32; }
        }
    }
}
