/*
 * Options for fetching a component: SSL checking, user agent, proxy and network-credential
 * choices. Both credential objects start non-null, so callers can set their fields without
 * creating them first.
 */
namespace DispatchValidator
{
    public class DownloadSettings
    {
        public DownloadSettings()
        {
            NetworkCred = new Credentials();
            ProxyCred = new Credentials();
        }
        public bool IgnoreSSLVerification { get; set; }
        public bool AddUserAgent { get; set; }
        public bool UseIESettings { get; set; }
        public bool UseDefaultProxyCred { get; set; }
        public bool UseDefaultNetworkCred { get; set; }
        public bool ProvideNetworkCred { get; set; }
        public bool ProvideProxyCred { get; set; }
        public Credentials NetworkCred { get; set; }
        public Credentials ProxyCred { get; set; }
    }
}
