/*
 * Downloads the file a component's URI points to and saves it, under the URI's file name, in the
 * folder of the running assembly. The component's options set up the request in a fixed order:
 * global ServicePointManager settings, then credentials and proxy, then the user agent. Any
 * exception marks the component invalid, stores the exception text and is rethrown. Missing
 * credential parts end the method early with no download and no error recorded.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace DispatchValidator
{
    public static class FileDownloader
    {
        public static void DownloadComponent(ComponentDetail componentDetail)
        {
            try
            {
                string localFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.GetFileName(componentDetail.ComponentUri));
                // Both helpers change ServicePointManager, so the chosen Expect100Continue value
                // holds for every later request in the process, not just this one.
                if (componentDetail.ComponentOptions.IgnoreSSLVerification)
                    EnableLazySSL();
                else
                    DisableLazySSL();
                if (componentDetail.ComponentOptions.IgnoreSSLVerification)
                    SetStatus("SSL Verification Ignored");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(componentDetail.ComponentUri);
                if (componentDetail.ComponentOptions.IgnoreSSLVerification)
                    request.ServerCertificateValidationCallback = ServerCertificateValidation;

                // Credentials set here go on the proxy object present at this point, and
                // UseIESettings below may then replace that proxy with WebRequest.DefaultWebProxy.
                if (componentDetail.ComponentOptions.UseDefaultProxyCred)
                    request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                if (componentDetail.ComponentOptions.UseDefaultNetworkCred)
                    request.Credentials = CredentialCache.DefaultCredentials;
                if (componentDetail.ComponentOptions.UseIESettings)
                    request.Proxy = WebRequest.DefaultWebProxy;
                // Explicit network credentials replace the default ones set just above when both
                // options are on.
                if (componentDetail.ComponentOptions.ProvideNetworkCred)
                {
                    // All three parts must be non-empty. Otherwise the method returns before any
                    // request is sent, and IsValid and ErrorMessage stay unchanged because nothing
                    // is thrown.
                    if (!string.IsNullOrEmpty(componentDetail.ComponentOptions.NetworkCred.DomainName) && 
                        !string.IsNullOrEmpty(componentDetail.ComponentOptions.NetworkCred.UserName) && 
                        !string.IsNullOrEmpty(componentDetail.ComponentOptions.NetworkCred.Password))
                    {
                        request.Credentials = new NetworkCredential(componentDetail.ComponentOptions.NetworkCred.UserName, componentDetail.ComponentOptions.NetworkCred.Password, componentDetail.ComponentOptions.NetworkCred.DomainName);
                    }
                    else
                    {
                        SetStatus("Network credentials not found"); return;
                    }
                }
                // This runs after the proxy may have been swapped, so these credentials go to the
                // proxy the request finally uses.
                if (componentDetail.ComponentOptions.ProvideProxyCred)
                {
                    if (!string.IsNullOrEmpty(componentDetail.ComponentOptions.ProxyCred.DomainName) &&
                        !string.IsNullOrEmpty(componentDetail.ComponentOptions.ProxyCred.Password) &&
                        !string.IsNullOrEmpty(componentDetail.ComponentOptions.ProxyCred.UserName))
                    {
                        request.Proxy.Credentials = new NetworkCredential(componentDetail.ComponentOptions.ProxyCred.UserName, componentDetail.ComponentOptions.ProxyCred.Password, componentDetail.ComponentOptions.ProxyCred.DomainName);
                    }
                    else
                    {
                        SetStatus("Proxy credentials not found"); return;
                    }
                }

                if (componentDetail.ComponentOptions.AddUserAgent)
                {
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                    SetStatus("Added UA");
                }
                // GetResponse throws a WebException for error status codes, which reaches the
                // catch below.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                using (FileStream fs = new FileStream(localFilePath, FileMode.Create))
                {
                    responseStream.CopyTo(fs);
                }
                SetStatus("Download Complete");
                SetStatus("Downloaded to: " + localFilePath);
            }
            catch (Exception ex)
            {
                // The caller gets both the recorded failure on componentDetail and the original
                // exception.
                componentDetail.IsValid = false;
                componentDetail.ErrorMessage = ex.ToString();
                throw;
            }         
        }
        /// <summary>
        /// Resets Expect100Continue to its default of true and detaches ServerCertificateValidation
        /// from the global callback.
        /// </summary>
        public static void DisableLazySSL()
        {
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.ServerCertificateValidationCallback -= new System.Net.Security.RemoteCertificateValidationCallback(ServerCertificateValidation);
        }

        public static void EnableLazySSL()
        {
            System.Net.ServicePointManager.Expect100Continue = false;
        }

        static bool ServerCertificateValidation(object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        private static void SetStatus(string text)
        {
        }
        private static void ClearStatus()
        {
        }
    }
}
