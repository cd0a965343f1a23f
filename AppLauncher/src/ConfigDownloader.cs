/*
 * Downloads a configuration file from one URI to a local path. InitializeDownloader must run
 * first; until it sets the URI, both download methods do nothing. GetConfig saves the response
 * bytes through WebClient, while GetConfigFile uses HttpWebRequest with default credentials and
 * rewrites the body as UTF-8 text. Both rethrow every exception to the caller.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace AppLauncher
{
    public class ConfigDownloader
    {
        private WebClient _webClient;
        private Uri _configFileUri;
        private string _fileName = string.Empty;
        private bool _ignoreSSL;

        public void InitializeDownloader(Uri uri,bool ignoreSSl)
        {
            try
            {
                _webClient = new WebClient();
                    _configFileUri = uri;
                _ignoreSSL = ignoreSSl;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetConfig(string fileName)

        {
            try
            {
               
                if ((_configFileUri != null) && (!String.IsNullOrEmpty(fileName)))
                {
                    // Changes process-wide ServicePointManager settings, so every later web
                    // request in the process is affected too.
                    if (_ignoreSSL)
                    {
                        EnableLazySSL();
                    }
                    _webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                    _fileName = fileName;    
                    // Overwrites fileName if it already exists.
                    _webClient.DownloadFile(_configFileUri, fileName);
              }

            }

            catch
            {
               
                throw;
            }
        }

        public void GetConfigFile(string fileName)

        {
            try
            {
                if ((_configFileUri != null) && (!String.IsNullOrEmpty(fileName)))
                {
                    if (_ignoreSSL)
                    {
                        EnableLazySSL();
                    }

                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_configFileUri);
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                    webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                    // GetResponse throws a WebException for error status codes, so in that case no
                    // file is created or written.
                    HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                    Stream strm = webResponse.GetResponseStream();
                    StreamReader _stream = new StreamReader(strm, Encoding.UTF8);

                    // Append is false, so an existing file is replaced; Encoding.UTF8 puts a
                    // byte-order mark at the start, and ReadToEnd holds the whole body in memory
                    // first.
                    using (StreamWriter _write = new StreamWriter(fileName, false, Encoding.UTF8))
                    {
                        _write.Write(_stream.ReadToEnd());
                        _write.Flush();
                        _write.Close();
                    }
                   


                }

            }

            catch
            {

                throw;
            }
        }

        public static void EnableLazySSL()
        {
            System.Net.ServicePointManager.Expect100Continue = false;
            // Each call subscribes the handler again; for a multicast validation callback, the
            // last subscriber's return value is the one used.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += OnCheckSSLCert;
        }

        private static bool OnCheckSSLCert(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Returns true only when there are no policy errors, so a certificate with any name,
            // chain or availability error is still rejected.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
    


  
}
