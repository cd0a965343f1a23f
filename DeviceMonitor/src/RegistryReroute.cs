/*
 * Reads a device's USB vendor and product IDs from the registry and returns them as decimal text
 * joined by an underscore. GetAudioDeviceVidPid opens the given subkey under HKEY_LOCAL_MACHINE in
 * the 64-bit view, and IterateRegistry reads every value under it as a string. The first value
 * naming both a VID and a PID is then parsed. The key handle is closed in a finally block on both
 * the return and the exception paths.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DeviceMonitor
{
#pragma warning disable 414, 3021, 649

    public static class RegistryReroute
    {
        /// <summary>
        /// Default view for the two-argument GetRegValue64; WOW64_64Key lets a 32-bit process see
        /// the 64-bit registry instead of the redirected view.
        /// </summary>
        private static RegSAM registryType = RegSAM.WOW64_64Key;

        //GetRegValue64 uses GetRegValue64-overloaded function with RegSAM parameter 
        //and its default value is RegSAM.WOW64_64Key - 64-bit registry view
        private static string GetRegValue64(UIntPtr inHive, string inKeyName)
        {
            return GetRegValue64(inHive, inKeyName, registryType);
        }
        //read the hardware information from Windows registry
        //The value holding VID_ and PID_ gives the vendorID and productID (Hexa decimal),
        //both are returned as decimal numbers combined as vendorID_productID
        public static string GetAudioDeviceVidPid(string registrypath)
        {
            // Returns an empty string when no value contains both "vid" and "pid"; for the value
            // "USB\VID_1234&PID_ABCD\5" it returns "4660_43981".
            return GetRegValue64(RegistryReroute.RegHive.HKEY_LOCAL_MACHINE, registrypath);
        }


        //Utilizes the underlying 32-bit OR 64-bit RegSam values
        private static string GetRegValue64(UIntPtr inHive, string inKeyName, RegSAM in32or64key)
        {
            IntPtr lResultKey = IntPtr.Zero;
            string vid_pid = string.Empty;

            try
            {
                List<string> registryValues = new List<string>();
                // QueryValue is the only access requested, OR-ed with the view flag; that is
                // enough for enumerating and reading values.
                RegOpenKeyEx(RegistryReroute.RegHive.HKEY_LOCAL_MACHINE, inKeyName, 0, (int)RegSAM.QueryValue | (int)in32or64key, out lResultKey);

                // iterate registry to get device product id and vendor id
                registryValues = IterateRegistry(lResultKey);
                if (registryValues.Count > 0)
                {
                    // Matching is case-insensitive, and the first matching value in enumeration
                    // order wins.
                    string deviceRegValue = registryValues.Where(regValue => regValue.ToLower().Contains("vid") && regValue.ToLower().Contains("pid")).FirstOrDefault();

                    if (!String.IsNullOrEmpty(deviceRegValue))
                    {
                        string[] registrykeys = deviceRegValue.Split(new char[] { '&' });
                        // The vendor segment only has to contain "vid_", so a prefix such as
                        // "USB\" is allowed, and the text after its first underscore is kept. The
                        // product segment must start with "pid_", and any trailing "\instance"
                        // part is cut off.
                        string vid = registrykeys.Where(vendorid => (vendorid.ToLower().Contains("vid_"))).Select(vendoreid => vendoreid.Split(new char[] { '_' })[1]).FirstOrDefault();
                        string pid = registrykeys.Where(productid => (productid.ToLower().StartsWith("pid_"))).Select(productid => { string pidVal = productid.Split(new char[] { '_' })[1]; return pidVal.Split(new char[] { '\\' })[0]; }).FirstOrDefault();

                        // Both IDs are parsed as hexadecimal, so "1234" becomes 4660. A non-hex
                        // fragment makes Convert.ToInt32 throw FormatException, which reaches the
                        // caller after the finally block runs.
                        vid_pid = string.Format("{0}_{1}", Convert.ToInt32(vid, 16), Convert.ToInt32(pid, 16));
                    }
                }
                return vid_pid;
            }
            finally
            {
                if (IntPtr.Zero != lResultKey)
                {
                    RegCloseKey(lResultKey);
                }
            }
        }


        //user-defined-function: read registry value from winregistry
        public static List<string> IterateRegistry(IntPtr hkey)
        {
            List<string> regValues = new List<string>();

            uint valueIndex;
            uint valueNameSize;
            byte[] allocatedValueNameBytes = new byte[1024];
            // valueNameSize is in-out: it holds the buffer size going in and the length of the
            // name coming back.
            valueNameSize = (uint)(allocatedValueNameBytes.Length + 1);


            // The loop stops at the first nonzero return, normally ERROR_NO_MORE_ITEMS, so an
            // empty key or an unusable handle yields an empty list.
            for (valueIndex = 0; RegEnumValue(hkey, valueIndex, allocatedValueNameBytes, ref valueNameSize, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) == 0; ++valueIndex)
            {
                uint lptype = 0;
                uint lpcbData = 1024;

                StringBuilder lpData = new StringBuilder(1024);
                // The name is decoded from exactly the returned length, which leaves out stale
                // bytes past it.
                RegQueryValueEx(hkey, System.Text.Encoding.UTF8.GetString(allocatedValueNameBytes, 0, Convert.ToInt32(valueNameSize)), 0, ref lptype, lpData, ref lpcbData);
                regValues.Add(lpData.ToString());
                // The size is reset because RegEnumValue overwrote it with the last name's length,
                // which would otherwise cap the next name.
                valueNameSize = (uint)(allocatedValueNameBytes.Length + 1);
                allocatedValueNameBytes = new byte[1024];
            }

            return regValues;
        }
        #region DLLImports
        [DllImport("Advapi32.dll")]
        private static extern uint RegOpenKeyEx(
            UIntPtr hKey,
            string lpSubKey,
            uint ulOptions,
            int samDesired,
            out IntPtr phkResult);

        [DllImport("Advapi32.dll")]
        private static extern uint RegCloseKey(
            IntPtr hKey);

        [DllImport("Advapi32.dll")]
        public static extern int RegQueryValueEx(
                IntPtr hKey,
                string lpValueName,
                int lpReserved,
                ref uint lpType,
                System.Text.StringBuilder lpData,
                ref uint lpcbData);

        [DllImport("Advapi32.dll", SetLastError = true)]
        private static extern uint RegEnumValue(
            IntPtr hKey,
            uint dwIndex,
            byte[] lpValueName,
            ref uint lpcValueName,
            IntPtr lpReserved,
            IntPtr lpType,
            IntPtr lpData,
            IntPtr lpcbData);
        #endregion

        #region RegistryValuesAndHexConstants
        private class RegHive
        {
            /// <summary>
            /// These are the Win32 predefined root-key handles, passed as hKey.
            /// </summary>
            public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
            public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        } //  REghive

    }
    #endregion // end RegistryReroute
}
