using System;

namespace DispatcherShared
{
    /// <summary>
    /// Facts about the operating system the suite runs on.
    /// </summary>
    public static class OsVersionHelper
    {
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// The Windows version as major*100+minor (see OperatingSystemType); a later Windows than
        /// the enum names, or another system, keeps its own number, so it compares as newer.
        /// </summary>
        public static OperatingSystemType GetOperatingSystem()
        {
            Version version = Environment.OSVersion.Version;
            return (OperatingSystemType)(version.Major * 100 + version.Minor);
        }

        /// <summary>
        /// A readable name of the system, e.g. "Microsoft Windows NT 6.1.7601 Service Pack 1 64 bit".
        /// </summary>
        public static string GetOSName(bool withBits)
        {
            string name = Environment.OSVersion.VersionString;
            return withBits ? name + (Is64BitOperatingSystem() ? " 64 bit" : " 32 bit") : name;
        }
    }
}
