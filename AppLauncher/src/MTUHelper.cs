/*
 * Sets the MTU on every IPv4-capable network interface by starting one hidden netsh process per
 * interface. ModifyMTU stores the value in a static field, rebuilds the static interface list from
 * the current adapters, then runs netsh for each entry. ExecuteCommand reads the stored value, so
 * it must be set before the loop runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace AppLauncher
{
    public static class MTUHelper
    {
        private static List<MTUParams> _networkInterfaceNames = new List<MTUParams>();
        /// <summary>
        /// We need to modify MTU value per network for some network providers
        /// Default MTU value is 1500 bytes. we need to change it to some other value such as 1458 or 1200 according to network provider's suggested value.
        /// </summary>
        /// <param name="mtuValue">typical values are between 1200 and 1500</param>
        public static void ModifyMTU(int mtuValue)
        {
            try
            {
                _mtuValue = mtuValue;
                SetNetworkInterfaceNames();
                MofifyNetworkInterfacesMTU();
            }
            catch (Exception)
            {

                throw;
            }
        }

        private static int _mtuValue;

        private static void SetNetworkInterfaceNames()
        {
            // Cleared first so that interfaces from an earlier call are not set twice and adapters
            // that are gone are not kept.
            _networkInterfaceNames.Clear();
            NetworkInterface[] nicArr = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface netInterface in nicArr)
            {
                // Names containing a double quote are skipped, because ExecuteCommand wraps the
                // name in double quotes in the netsh arguments.
                if (netInterface.Supports(NetworkInterfaceComponent.IPv4) && netInterface.Name.IndexOf('"') < 0)
                {
                    _networkInterfaceNames.Add(new MTUParams(netInterface.Name,"ipv4"));
                }
            }

        }

        private static void MofifyNetworkInterfacesMTU()
        {
            foreach (MTUParams mtuParam in _networkInterfaceNames)
            {
                ExecuteCommand(mtuParam.InterfaceName, mtuParam.IpVersion);                
            }
        }



        private static void ExecuteCommand(string interfaceName, string ipVersion)
        {
            using (var process = new Process())
            {                
                var startInfo = new ProcessStartInfo();
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;
                startInfo.FileName = "netsh";
                // For example, an MTU of 1458 on interface Ethernet gives: interface ipv4 set
                // subinterface "Ethernet" mtu=1458 store=persistent, where store=persistent keeps
                // the setting across restarts.
                startInfo.Arguments = string.Format("interface {0} set subinterface \"{1}\" mtu={2} store=persistent", ipVersion, interfaceName, _mtuValue.ToString());
                process.StartInfo = startInfo;                
                process.Start();
                // Close frees the process handle without waiting for netsh to exit, so ModifyMTU
                // returns before the change is applied and the exit code is never read.
                process.Close();
            }
        }

    }

    public class MTUParams
    {
        public MTUParams(string interfaceName, string ipversion)
        {
            InterfaceName = interfaceName;
            IpVersion = ipversion;
        }
        public string InterfaceName { get; set; }
        public string IpVersion { get; set; }

    }
}
