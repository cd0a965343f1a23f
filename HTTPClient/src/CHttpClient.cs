using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using Dispatcher_Queue;
using DispatcherShared;
using ModuleLoader;

namespace HTTPClient
{
    /// <summary>
    /// The HTTP layer of the console: takes cell-location requests (CHTTPClientMessage with MCC,
    /// MNC, LAC and cell id) that the engine puts on the HTTP queue, asks the cell-location service
    /// for the cell's position and hands the answer back to the engine as
    /// CMD_HTTP_CLIENT_RESPONSE. The service address is the server setting CellLocationServiceUrl.
    /// </summary>
    public class CHttpClient : IHTTPClientInterface
    {
        /// <summary>
        /// Server setting that holds the service base address; it must end with a slash, since
        /// "cell?" is appended directly.
        /// </summary>
        private const string ServiceUrlSetting = "CellLocationServiceUrl";
        private const int RequestTimeout = 5000;

        private static CHttpClient m_cHttpClient = null;

        private IModuleLoader m_intfModuleLoader;
        private Disp_QueueWrapper _httpReceiverWrapper;
        private Disp_QueueWrapper _engineSenderWrapper;
        private Thread _httpThread;
        private volatile bool _isProcessing;
        private string _serviceUrl;

        private CHttpClient()
        {
        }

        /// <summary>
        /// Lazily created single instance; the private constructor leaves this as the only way to
        /// obtain one.
        /// </summary>
        public static IHTTPClientInterface GetHTTPInterface()
        {
            if (m_cHttpClient == null)
            {
                m_cHttpClient = new CHttpClient();
            }
            return m_cHttpClient;
        }

        /// <summary>
        /// Must run before StartProcessing, because the worker thread reads from the HTTP queue
        /// receiver created here.
        /// </summary>
        public void InitializeZMQ()
        {
            _httpReceiverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeHttp), false);
            _engineSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeGenericEngine), false);
        }

        /// <summary>
        /// Returns -1 when the service address is not configured; requests are then never sent.
        /// </summary>
        public int InitilaizeHTTPInterface(IModuleLoader intfModuleLoader)
        {
            m_intfModuleLoader = intfModuleLoader;
            System.Configuration.KeyValueConfigurationElement element = SharedProperties.ServerConfiguraion.AppSettings.Settings[ServiceUrlSetting];
            _serviceUrl = element == null ? null : element.Value;
            return string.IsNullOrEmpty(_serviceUrl) ? -1 : 0;
        }

        public int StartProcessing()
        {
            // A second call while the thread exists starts nothing.
            if (_httpThread == null)
            {
                _isProcessing = true;
                _httpThread = new Thread(HTTPLayerThread);
                _httpThread.Name = "HTTP Layer";
                _httpThread.IsBackground = true;
                _httpThread.Start();
            }
            return 0;
        }

        public int UninitializeHTTPInterface()
        {
            // The worker sees the flag within one 100 ms receive. The reference is dropped even if
            // the join times out.
            _isProcessing = false;
            if (_httpThread != null)
            {
                _httpThread.Join(1000);
            }
            _httpThread = null;
            return 0;
        }

        /// <summary>
        /// True when the cell-location service answers on its address.
        /// </summary>
        public bool IsHTTPServerReachable()
        {
            try
            {
                // Any failure, including an unset address, reports false.
                return Get(_serviceUrl) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void HTTPLayerThread()
        {
            m_intfModuleLoader.GetHeartBeatInterface().RegisterThread(new ThreadMonitor(_httpThread.Name, Thread.CurrentThread));
            while (_isProcessing)
            {
                try
                {
                    Disp_QueueMessage queueMessage = _httpReceiverWrapper.ReceieveMessage(100);
                    CHTTPClientMessage request = queueMessage == null ? null : queueMessage.QueueMessageFormat.Body as CHTTPClientMessage;
                    // A request whose cell cannot be resolved gets no reply at all.
                    if (request != null && ResolveCell(request))
                    {
                        CEngineLayerMessage engineMessage = new CEngineLayerMessage();
                        engineMessage._httpResponse = request;
                        Disp_QueueMessage response = new Disp_QueueMessage();
                        response.QueueMessageFormat.Label = "HTTPNotification";
                        response.QueueMessageFormat.AppSpecific = (int)Command.CMD_HTTP_CLIENT_RESPONSE;
                        response.QueueMessageFormat.Body = engineMessage;
                        _engineSenderWrapper.SendMessage(response);
                    }
                }
                catch (Exception e)
                {
                    // A failing message is logged and the loop goes on with the next one.
                    Console.WriteLine(e.ToString());
                }
            }
        }

        /// <summary>
        /// Fills the request's latitude and longitude from the service. False when the service
        /// does not know the cell or cannot be reached.
        /// </summary>
        private bool ResolveCell(CHTTPClientMessage request)
        {
            // InvariantCulture keeps the numbers free of locale-specific digits or separators.
            string query = string.Format(CultureInfo.InvariantCulture, "{0}cell?mcc={1}&mnc={2}&lac={3}&cellid={4}",
                _serviceUrl, request._mcc, request._mnc, request._lac, request._cellId);
            string body;
            try
            {
                body = Get(query);
            }
            catch (WebException)
            {
                return false;
            }
            Dictionary<string, object> cell = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(body);
            request._lattitude = Convert.ToString(cell["lat"], CultureInfo.InvariantCulture);
            request._longitude = Convert.ToString(cell["lon"], CultureInfo.InvariantCulture);
            return true;
        }

        private static string Get(string url)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            // Applies to GetResponse; after 5000 ms it throws WebException.
            webRequest.Timeout = RequestTimeout;
            // No proxy is used, so the system proxy settings are not applied.
            webRequest.Proxy = null;
            using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
