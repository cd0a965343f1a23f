/*
 * Hosts a map web page inside a docked form and carries calls both ways between the page and the
 * dispatcher application. Host-to-page calls go through Document.InvokeScript with named kn*
 * script functions. Page-to-host calls reach the public methods of this COM-visible class, because
 * the class is set as the browser's ObjectForScripting; the retry image, for example, calls
 * window.external.RetryMap. Two integer fields record progress: _mapScriptsLoadStatus is set by
 * DOMLoadedNotification and _mapLoadStatus by MapLoadStatus. Each starts at 0, becomes 2 on
 * failure and 3 on success, and many push methods do nothing unless _mapLoadStatus is 3. Two
 * 60-second timers mark a load as failed when no success arrives and replace the page with a retry
 * image; setResourceManager must supply the resource manager, module loader and UI interface
 * before any load event or timer needs them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using System.Web.Script.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

using WeifenLuo.WinFormsUI.Docking;

using ModuleLoader;
using DravaVel;
using System.Configuration;
using DispatcherShared;
using System.IO;
using System.Timers;
using System.Resources;
using Dispatcher.Exception;
using System.Collections;

namespace DispatcherUI
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public partial class frmMaps : DockContent , IMapControlInteractable
    {
        #region string constants
        const string Key = "<KEY_PLACEHOLDER>";
        const string Saltkey = "<SALT_PLACEHOLDER>";
        const int MapStyleLength = 3;
        const int MapParamsMaxLength = 5;
        const int MapParamsMinLength = 2;
        private const String MapUriKey = "map_uri";
        /// <summary>
        /// Key of the encrypted client id in the server configuration. GetMapConfiguration reads it
        /// and decrypts it into _mapClientId.
        /// </summary>
        private const String MapClientIdKey = "map_clientId";
        private const String MapIsCommercialKey = "map_isCommercial";
        /// <summary>
        /// Setting name read by SetDefaultContactFlag. Only the value "false", in any letter case,
        /// turns the default-contact display off.
        /// </summary>
        private const String MapIsDefAllContact = "map_default_allconatct_display";
        /// <summary>
        /// Expiry in milliseconds (60000 ms = 60 s) shared by the script-load timer and the
        /// map-load timer. Each timer's expiry handler marks its stage failed unless that stage has
        /// already reached status 3.
        /// </summary>
        private const int _mapLoadExpiry = 60000;

        #endregion
        /// <summary>
        /// Stays null until setResourceManager runs. LoadUI, the error pages and the ODL
        /// notifications all read strings from it, so any of them called earlier throws inside its
        /// own try block.
        /// </summary>
        private ResourceManager m_resourceManager;
        private string path;
        /// <summary>
        /// This button is never added to Controls; only its Enabled flag is used. Maps_Load
        /// disables it, and while it is disabled frmMaps_FormClosing cancels every attempt to close
        /// the form.
        /// </summary>
        private Button m_btnFormCloseDisable;
        JavaScriptSerializer m_serializeJavaScriptObject;
        /// <summary>
        /// UI interface supplied by setResourceManager. It is used for notifications, calls and
        /// some logging. SetMapLanguage logs through it outside its try block, so that method
        /// throws if the field is still null.
        /// </summary>
        IUIInterface m_tUIInterface;
        /// <summary>
        /// Module loader supplied by setResourceManager. It gives access to audit details, the
        /// database interface and the UI interface used for audit parameters.
        /// </summary>
        IModuleLoader m_tModuleLoader;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread. That is why
        /// timerScriptLoad_Expired marshals its page change back to the UI thread with Invoke.
        /// </summary>
        private System.Timers.Timer _timerScriptLoad;
        /// <summary>
        /// Started by LoadMap. MapLoadStatus stops it when the page reports success; otherwise
        /// timerMapLoad_Expired fires after _mapLoadExpiry.
        /// </summary>
        private System.Timers.Timer _timerMapLoad;
        /// <summary>
        /// Absolute address of the map page. UpdateMapURI fills it only while it is empty, so a
        /// value set from outside before construction finishes is kept.
        /// </summary>
        public string _mapUri = String.Empty;
        /// <summary>
        /// Plain client id after decryption. It stays empty when the server configuration has no
        /// value, and SetClientID sends it to the page as it is.
        /// </summary>
        public string _mapClientId = String.Empty;
        string _mapIsCommercial = "1";
        /// <summary>
        /// Uri built from _mapUri in SetupWebBrowser. DocumentCompleted and DOMLoadedNotification
        /// compare against it to tell the real map page from the locally written retry page.
        /// </summary>
        private Uri _mapUrl;
        /// <summary>
        /// Defaults to true until SetGoogleCommercialLicense overrides it. SetEnableLicense sends
        /// it to the page as lowercase "true" or "false".
        /// </summary>
        bool _isLicensed = true;
        /// <summary>
        /// Map load state: 0 before any result, 2 after a reported or timed-out failure, 3 once the
        /// page calls MapLoadStatus. Many push and query methods skip the page call unless this is
        /// 3.
        /// </summary>
        private int _mapLoadStatus;
        /// <summary>
        /// Script load state, using the same values as _mapLoadStatus. DOMLoadedNotification sets 3
        /// when the expected page title is seen; timeouts and a wrong title set 2.
        /// SetDynamicMapSettings checks this field instead of the map state.
        /// </summary>
        private int _mapScriptsLoadStatus;
        /// <summary>
        /// Local configuration taken from SharedProperties. It supplies dispatcher_webcarduri,
        /// Version and the default-contact flag.
        /// </summary>
        Configuration _localappConfiguration;

        /// <summary>
        /// Server configuration taken from SharedProperties. Only the encrypted client id is read
        /// from it; when it is null, GetConfigValue returns an empty string.
        /// </summary>
        Configuration _serverappConfiguration;

        /// <summary>
        /// The order matters: the designer controls must exist, both configurations must be
        /// captured before GetMapConfiguration reads them, and GetMapConfiguration must build
        /// _mapUri before SetupWebBrowser navigates to it. Any exception ends construction early
        /// and is shown in a message box, so the form can exist with later steps never run.
        /// </summary>
        public frmMaps()
        {
            try{

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Creates the WebBrowser control, docks it, gives it an empty relative Url and wires
            // DocumentCompleted, PreviewKeyDown, FormClosing, Load and HelpRequested.
            InitializeComponent();
            m_serializeJavaScriptObject = new JavaScriptSerializer();

            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Map");
            // Both timers are created here without an interval or a handler. timerScriptLoadStart
            // and timerMapLoadStart set the 60-second interval and attach the expiry handler each
            // time they start.
            _timerScriptLoad = new System.Timers.Timer();
            _timerMapLoad = new System.Timers.Timer();

            m_btnFormCloseDisable = new Button();
            _localappConfiguration = SharedProperties.LocalConfiguraion;
            _serverappConfiguration = SharedProperties.ServerConfiguraion;
            // Builds _mapUri from the local configuration and decrypts the client id from the
            // server configuration. It must follow the two configuration assignments above.
            GetMapConfiguration();

            // Starts the script-load timer and navigates the browser. It returns without doing
            // either when _mapUri is empty or not an absolute URI.
            SetupWebBrowser();

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception x)
            {
                // Only the message box reports the failure. Members assigned after the failing
                // step keep their defaults.
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }

        }

        /// <summary>
        /// Logs that the map address has an invalid certificate and returns false. The two ref
        /// strings are left unchanged.
        /// </summary>
        private bool WindowsInterop_CertificateError(ref string param1, ref string param2)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, "Map Certificate Error found. Map URL is not valid certificate. Ignoring the Certificate Error Dialog Pop up.");
            return false;
        }

        private bool WindowsInterop_SecurityAlertDialogWillBeShown(bool blnIsSSLDialog)
        {
            return (true);
        }

        /// <summary>
        /// Asks the page to recompute marker positions, but only after the map has reported a
        /// successful load. Before that the call does nothing. The result is always 0.
        /// </summary>
        public int RefreshMap()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("KnRefreshMapPosition");
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            return 0;
        }

        /// <summary>
        /// Function to audit JavaScript details from here (JavaScript can't do auditing).
        /// </summary>
        /// <param name="type">type of the audit (Contacts, Locate etc.)</param>
        /// <param name="direction">Direction of the request for the audit</param>
        /// <param name="message">Message for auditing</param>
        public void AuditMapDetails(String type, String direction, String message)
        {
            // Writes one Audit-level log entry joined by semicolons. For example, type "Contacts",
            // direction "Outbound" and message "sent" give "Maps;Contacts;Outbound;sent". Failures
            // are logged only and are never shown to the user.
            try
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit,
                    String.Format("{0};{1};{2};{3}", new String[] { "Maps", type, direction, message }));
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
            } 
        }


        /// <summary>
        /// This function is added to load details from Config files for authorizing google commertial license.
        /// </summary>
        public void GetMapConfiguration()
        {
            // Called once from the constructor, before the browser is set up. It depends on
            // _localappConfiguration and _serverappConfiguration being assigned already.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            UpdateMapURI();
            // GetConfigValue returns an empty string when the key is absent or the server
            // configuration is null. In that case decryption is skipped and _mapClientId keeps its
            // previous value.
            String secureMapClientID = GetConfigValue(MapClientIdKey, _serverappConfiguration);
            if(secureMapClientID != "")
                _mapClientId = Crypto.Decrypt<AesManaged>(secureMapClientID);

            // Logs only whether a client id was loaded, as True or False, and never the decrypted
            // value.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "MapClientID loaded : " + !String.IsNullOrEmpty(_mapClientId));

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Builds the page address only once. After _mapUri has a value, later calls leave it
        /// alone.
        /// </summary>
        public void UpdateMapURI()
        {
            //If _mapUri already populated then no need to update MapURI.
            if (String.IsNullOrEmpty(_mapUri))
            {
                /*
                 * Populating Map Uri for the Webbrowser which would be used to laod the required HTML Pages.
                 */
                string appversion = GetMapVersion();
                // A dispatcher_webcarduri setting that is not present makes this line throw. From
                // the constructor, that exception lands in its catch and the form is left without
                // a map address.
                string strWebCardUri = _localappConfiguration.AppSettings.Settings["dispatcher_webcarduri"].Value.ToString().TrimEnd('/');
                // For example, a base of "base/" trimmed to "base" with version "3.2" gives
                // "base/V_3.2/map-service/GoogleMap/Index.html". An empty version gives a "V_"
                // segment.
                _mapUri = String.Format("{0}/V_{1}/map-service/GoogleMap/Index.html", strWebCardUri, appversion);
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "Map URI populated. Value " + _mapUri);
            }
        }

        private string GetMapVersion()
        {
             //To get version app.config
            string mapVersion = string.Empty;
            if (_localappConfiguration.AppSettings.Settings["Version"] == null)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, "Application Version is null or empty in dispatcher.config file");
                return mapVersion;
            }


            string version = _localappConfiguration.AppSettings.Settings["Version"].Value;
            // Only the first two dot-separated parts are used. A Version with no dot makes
            // strArray[1] throw, and the exception goes to the caller.
            string[] strArray = version.Split('.');
            mapVersion=strArray[0]+"."+strArray[1];

            return mapVersion;
        }

        /// <summary>
        /// Returns the setting value, or an empty string when the key is empty, the configuration
        /// is null, the key is absent, or reading throws. Exceptions are logged, not rethrown.
        /// </summary>
        private String GetConfigValue(string key, Configuration configuration)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            String value = String.Empty;
            try
            {
                if (!String.IsNullOrEmpty(key) && configuration != null &&
                    configuration.AppSettings.Settings[key] != null)
                {
                    value = configuration.AppSettings.Settings[key].Value;
                }
            }
            catch (System.Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return value;
        }

        /// <summary>
        /// Runs on the form's Load event. It locks the form against closing, then sets the caption
        /// from resources.
        /// </summary>
        private void Maps_Load(object sender, EventArgs e)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // From here on, frmMaps_FormClosing cancels every close, because nothing shown
            // re-enables this button.
            this.m_btnFormCloseDisable.Enabled = false;
            LoadUI();

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Also used by RetryMap. Each call restarts the script-load timer and navigates to _mapUri
        /// again, so a retry gets a fresh 60-second window.
        /// </summary>
        private void SetupWebBrowser()
        {
            try
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // An empty or relative address stops setup here. No timer starts and the browser
                // keeps the empty Url set by the designer.
                if (String.IsNullOrEmpty(_mapUri) || !Uri.IsWellFormedUriString(this._mapUri, UriKind.Absolute))
                {
                    return;
                }

                //Start Script Loader and only if the script load success, map loading will happen.
                //_mapLoadStatus will not remain 0 after script loading so map load will not happen until script load success.
                timerScriptLoadStart();

                // Stored so the load handlers can check that a completed document is the map page
                // itself.
                _mapUrl = new Uri(_mapUri);

                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "SETTING MAP URI VALUE" + _mapUri);
                // Navigation is asynchronous. DocumentCompleted and the page's own
                // DOMLoadedNotification call report the result later.
                webBrowserMaps.Url = _mapUrl;

                // Exposes the public members of this class to page script as window.external. This
                // is what lets the page call MapLoadStatus, SaveMapParameters, RetryMap and the
                // other callbacks.
                webBrowserMaps.ObjectForScripting = this;
                this.webBrowserMaps.AllowWebBrowserDrop = false;
                this.webBrowserMaps.WebBrowserShortcutsEnabled = true;

            }
            catch (Exception objEx)
            {
                // Errors go to the console and to the log only. A partly configured browser is
                // left as it is.
                Console.WriteLine(objEx.ToString());
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + objEx.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Sets the form caption from the resource string frmMapsName. When setResourceManager has
        /// not run, the null resource manager throws and the error is displayed. Always returns 0.
        /// </summary>
        public int LoadUI()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                this.Text = m_resourceManager.GetString("frmMapsName");
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Sends the label text JSON, then the image JSON, to the page. There is no load-status
        /// check, so it relies on the page script already being present. Any script error is shown
        /// in a message box.
        /// </summary>
        public int InternatinalizationMap(string strJsonMapTextSetting, string strJsonImageSetting)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "Initialized Images and Labels");
           
            try
            {
                this.webBrowserMaps.Document.InvokeScript("knInitializeLabels", new object[] { strJsonMapTextSetting });
                this.webBrowserMaps.Document.InvokeScript("knInitializeImages", new object[] { strJsonImageSetting });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Passes the language code to the page. Logging goes through m_tUIInterface, and the first
        /// log call is outside the try block, so setResourceManager must have run first.
        /// </summary>
        public int SetMapLanguage(string languageCode)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
               this.webBrowserMaps.Document.InvokeScript("knSetCurrentLanguage", new object[]{languageCode});
            }
            catch (Exception x)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Forwards the language, colour and font-size JSON strings to the page in that order as
        /// the three script arguments. Only the language and font-size strings are logged.
        /// </summary>
        public int InitializeMapSettings(string jasonMapLanguage, string jasonMapColorSize, string jasonMapFontSize)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "jasonMapLanguage " + jasonMapLanguage);
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "jasonMapFontSize " + jasonMapFontSize);
            try
            {
                this.webBrowserMaps.Document.InvokeScript("knInitializeSettSelectOp", new object[] { jasonMapLanguage, jasonMapColorSize, jasonMapFontSize });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Pushes changed map settings to the page. This method checks the script state
        /// (_mapScriptsLoadStatus == 3), not the map state, so settings can be sent before the map
        /// itself reports loaded.
        /// </summary>
        public int SetDynamicMapSettings(string jsonMapSettings)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "knUpdateMapSettings :: " + jsonMapSettings);
                if (_mapScriptsLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knUpdateMapSettings", new object[] { jsonMapSettings });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Sends the default location as JSON and seeds oldlat, oldlon and oldzoom from the first
        /// entry. SaveMapParameters uses those values to decide whether the position has changed.
        /// </summary>
        public int InitializeDefaultLocation(object _mapsetting)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The object is serialized as it is. The MapSetting[] cast comes after the script
                // call, so a different type still reaches the page and only the seeding step
                // fails.
                var jSonString = new JavaScriptSerializer().Serialize(_mapsetting);
                this.webBrowserMaps.Document.InvokeScript("knInitializeDefaultLocation", new object[] { jSonString });
                //Populate the oldlat and oldlon for the first time.

                MapSetting[] objMapSetting = (MapSetting[])_mapsetting;
                // An empty array throws here, after the page already has the location. The
                // exception is caught and displayed, and the old values stay empty.
                oldlon = objMapSetting[0].lon;
                oldlat = objMapSetting[0].lat;
                oldzoom = objMapSetting[0].zoom;

            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Loads all contacts to map
        /// </summary>
        /// <param name="strJsonContactInfo"></param>
        /// <returns></returns>
        public int LoadContactsDetails(string strJsonContactInfo)
        {
            // Sends the full contact list JSON to the page with no load-status check. Failures are
            // logged and shown in a message box.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                this.webBrowserMaps.Document.InvokeScript("knLoadContactsDetails", new object[] { strJsonContactInfo });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Loads all group information to map
        /// </summary>
        /// <param name="strJsonGroupInfo"></param>
        /// <returns></returns>
        public int LoadGroupIds(string strJsonGroupInfo)
        {
            // Sends the group list JSON to the page with no load-status check. Errors are shown
            // the same way as for contact loading.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                this.webBrowserMaps.Document.InvokeScript("knLoadGroupIds", new object[] { strJsonGroupInfo });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        public int InitializeMap(string strMapStyles)
        {
            // Passes the map style string to the page's settings initializer. There is no
            // load-status check.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "Initializing Map Styles");
            try
            {
                this.webBrowserMaps.Document.InvokeScript("knInitializeMapSettings", new object[] { strMapStyles });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        public int InitilizeMapLocationTypes(string strMapLocationTypes)
        {
            // Passes the location-type list to the page. There is no load-status check. Always
            // returns 0.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                this.webBrowserMaps.Document.InvokeScript("knInitilizeMapLocationTypes", new object[] { strMapLocationTypes });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Tells the page whether to show all contacts by default. Reading the configuration has
        /// its own try block, so a bad setting cannot stop the script call below.
        /// </summary>
        public int SetDefaultContactFlag()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // True unless the configuration explicitly says otherwise. An absent setting or a
                // read error keeps it true.
                bool enableDefaultContact = true; // default is true

                try
                {
                    // The comparison is case-insensitive: "FALSE" or "False" disable the display,
                    // while "no", "0" or an empty value leave it enabled.
                    if (_localappConfiguration.AppSettings.Settings[MapIsDefAllContact] != null &&
                        _localappConfiguration.AppSettings.Settings[MapIsDefAllContact].Value.ToLower() == "false")
                    {
                        enableDefaultContact = false;
                    }
                }
                catch (Exception)
                {
                    // A read failure is logged at Verbose level only, and the default of true is
                    // still sent.
                    LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "Configuration Parameter Error :: map_default_allconatct_display");
                }

                // bool.ToString gives "True" or "False" with a capital letter, unlike
                // SetEnableLicense, which lowercases its flag.
                this.webBrowserMaps.Document.InvokeScript("knSetDefaultContactFlag", new object[]{enableDefaultContact.ToString()});
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Asks the page to build its controls. An explicit false result is treated as a failed
        /// load of both the scripts and the map.
        /// </summary>
        public void LoadMapControls()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                object objResult = this.webBrowserMaps.Document.InvokeScript("knLoadMapControls");
                // Only a boxed false counts as failure. A null result, meaning the script returned
                // nothing, and true both leave the state unchanged.
                if (objResult != null && (bool)objResult == false)
                {
                    // Each audit is written only on the change into state 2, so repeated failures
                    // do not repeat the same audit entry.
                    if (_mapScriptsLoadStatus != 2)
                    {
                        string audit = String.Format(m_tModuleLoader.GetAuditDetails()[AuditCommands.MAPSCRIPTLOAD_FAILED].Message);
                        m_tModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.MAPSCRIPTLOAD_FAILED, audit);

                    }
                    _mapScriptsLoadStatus = 2;

                    if (_mapLoadStatus != 2)
                    {
                        string audit = String.Format(m_tModuleLoader.GetAuditDetails()[AuditCommands.MAPLOAD_FAILED].Message);
                        m_tModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.MAPLOAD_FAILED, audit);

                    }
                    // Both states end at 2, which blocks every push method guarded by
                    // _mapLoadStatus == 3 until a later success sets 3.
                    _mapLoadStatus = 2;
                    // Shows the expiry message inside the page through the page's own error
                    // display, using frmMaps_MapLoadError.
                    frmMaps_MapLoadError(m_resourceManager.GetString("frmMapsLoadScriptFilesEpiredErrMsg"));
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Asks the page to place the default contacts. There is no load-status check. Always
        /// returns 0.
        /// </summary>
        public int LoadDefaultContactsOnMap()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                this.webBrowserMaps.Document.InvokeScript("knLoadDefaultContactsOnMap");
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Function to populate Group Members
        /// </summary>
        /// <param name="strJSONGroupMembers">JSON string of group members for group id received from Map</param>
        /// <returns></returns>
        public int PopulateGroupMembers(String strJSONGroupMembers)
        {
            // Forwards the group member JSON for one group back to the page's group-member
            // initializer, without a load-status check.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                this.webBrowserMaps.Document.InvokeScript("knInitializeGroupMembers", new object[] { strJSONGroupMembers });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Pushes presence location JSON only after the map has loaded. Earlier updates are
        /// dropped, not queued.
        /// </summary>
        public int SetLocationInfo(string strJSONLocationInfo)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knUpdatePresenceLocation", new object[] { strJSONLocationInfo });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Sends marker colours to the page only when the map is loaded. Earlier calls are dropped.
        /// </summary>
        public void SetMapGroupColors(String jsMapColors)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knSetMarkerColor",
                    new object[] { jsMapColors });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Has no try block. A script error goes up to SetGoogleCommercialLicense and then to its
        /// caller.
        /// </summary>
        private int SetClientID()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.webBrowserMaps.Document.InvokeScript("knSetClientId", new object[] { _mapClientId });
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// To Set the Map Channel ID in case the channel selection has been changed.
        /// </summary>
        /// <param name="id">ID of the Channel Selected.</param>
        /// <returns>status</returns>
        public int SetChannelID(String id)
        {
            // Forwards a changed channel id to the page without a load-status check. Errors are
            // logged and displayed, and the method still returns 0.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "CHANNEL ID =  " + id);
                this.webBrowserMaps.Document.InvokeScript("knSetChannelId", new object[] { id });
            }
            catch (System.Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Function to send commercial machine flag to js
        /// </summary>
        /// <returns></returns>
        private int SetEnableLicense()
        {
            // The flag is lowercased, so the page receives "true" or "false".
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.webBrowserMaps.Document.InvokeScript("knIsLicenseEnabled", new object[] { _isLicensed.ToString().ToLower() });
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "_isLicensed =  " + _isLicensed.ToString());
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Stores the licence flag, sends it to the page, and then sends the client id only when
        /// licensed. Neither step is in a try block, so script errors reach the caller.
        /// </summary>
        public int SetGoogleCommercialLicense(bool isLicensed)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            _isLicensed  = isLicensed;

            // To send Map is commercial or not.
            int retCode = 0;
            // The licence flag goes before the client id, so the page knows which mode it is in
            // when the id arrives.
            retCode = SetEnableLicense();
            // To send clientId to commercial map.
            if (_isLicensed)
            {
                retCode = SetClientID();
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Returns the code of the last call made. Both helpers return 0 whenever they do not
            // throw.
            return retCode;
        }

        /// <summary>
        /// Server Alert
        /// </summary>
        /// <param name="tEvent"></param>
        /// <returns></returns>
        public int UpdateLocationInfo(ref CUIEvent tEvent)
        {
            // Pushes a server presence update from the event's JSON only when the map is loaded.
            // Otherwise the update is dropped.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knUpdate_Presence_Location_Information", new object[] { tEvent.m_strJSONString });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Server Alert
        /// </summary>
        /// <param name="tEvent"></param>
        /// <returns></returns>
        public int UpdateGPSEpired(ref CUIEvent tEvent)
        {
            // Passes a GPS expiry notice from the event JSON to the page only when the map is
            // loaded.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knGPSExpired", new object[] { tEvent.m_strJSONString });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Serves as a health check. When the map is loaded, the page is asked for its service.
        /// Otherwise LoadMap is run again, which restarts the 60-second map timer and asks the page
        /// to load.
        /// </summary>
        public int MapSeriveCheck(ref CUIEvent tEvent)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knGetService");
                else
                    LoadMap();
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }



        /// <summary>
        /// Updates Added Contacts to Map.
        /// </summary>
        /// <param name="tEvent">Information received from server</param>
        /// <returns>Success or Failure</returns>
        public int UpdateAddedContacts(ref CUIEvent tEvent)
        {
            // Adds contacts only when the map is loaded and the event carries a non-empty JSON
            // string. CompareTo("") != 0 is true for any non-empty string.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3 && tEvent.m_strJSONAddedContacts != null && tEvent.m_strJSONAddedContacts.CompareTo("") != 0)
                    this.webBrowserMaps.Document.InvokeScript("knAddContactsInList", new object[] { tEvent.m_strJSONAddedContacts });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }


        /// <summary>
        /// Same checks as for added contacts, applied to the modified-contacts JSON.
        /// </summary>
        public int UpdateModifiedContacts(ref CUIEvent tEvent)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3 && tEvent.m_strJSONModifiedContacts != null && tEvent.m_strJSONModifiedContacts.CompareTo("") != 0)
                    this.webBrowserMaps.Document.InvokeScript("knUpdateContactList", new object[] { tEvent.m_strJSONModifiedContacts });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Deletes contacts on the page when loaded and the deleted-contacts JSON is neither null
        /// nor empty.
        /// </summary>
        public int UpdateDeletedContacts(ref CUIEvent tEvent)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3 && !String.IsNullOrEmpty(tEvent.m_strJSONDeletedContacts))
                    this.webBrowserMaps.Document.InvokeScript("knDeleteContactList", new object[] { tEvent.m_strJSONDeletedContacts });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Updates Added groups to Map.
        /// </summary>
        /// <param name="tEvent">Information received from server</param>
        /// <returns>Success or Failure</returns>
        public int UpdateAddedGroupInfo(ref CUIEvent tEvent)
        {
            // Adds groups when loaded and the added-group JSON is non-empty. Otherwise it does
            // nothing.
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3 && tEvent.m_strJSONAddedGroupInfo != null && tEvent.m_strJSONAddedGroupInfo.CompareTo("") != 0)
                    this.webBrowserMaps.Document.InvokeScript("knAddGroupInfo", new object[] { tEvent.m_strJSONAddedGroupInfo });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Updates group information when loaded and the modified-group JSON is non-empty.
        /// </summary>
        public int UpdateModifiedGroupInfo(ref CUIEvent tEvent)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3 && tEvent.m_strJSONModifiedGroupInfo != null && tEvent.m_strJSONModifiedGroupInfo.CompareTo("") != 0)
                    this.webBrowserMaps.Document.InvokeScript("knUpdateGroupInfo", new object[] { tEvent.m_strJSONModifiedGroupInfo });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Makes the deleted-group payload array-shaped before sending it. Because tEvent is passed
        /// by ref, the caller's event keeps the bracketed string.
        /// </summary>
        public int UpdateDeletedGroupInfo(ref CUIEvent tEvent)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3 && !String.IsNullOrEmpty(tEvent.m_strJSONDeletedGroupInfo))
                {
                    // Each bracket is added only when none appears anywhere in the string. For
                    // example, "5,7" becomes "[5,7]" and "[5" becomes "[5]".
                    if (!tEvent.m_strJSONDeletedGroupInfo.Contains("["))
                        tEvent.m_strJSONDeletedGroupInfo = "[" + tEvent.m_strJSONDeletedGroupInfo;
                    if (!tEvent.m_strJSONDeletedGroupInfo.Contains("]"))
                        tEvent.m_strJSONDeletedGroupInfo = tEvent.m_strJSONDeletedGroupInfo + "]";
                    this.webBrowserMaps.Document.InvokeScript("knDeleteGroupInfo", new object[] { tEvent.m_strJSONDeletedGroupInfo });
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Starts the map-load phase. Success arrives later, when the page calls MapLoadStatus;
        /// without that call, timerMapLoad_Expired marks the map as failed after 60 s.
        /// </summary>
        public int LoadMap()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The timer starts before the script call, so the 60-second window also covers a
                // call that fails or hangs.
                timerMapLoadStart();
                this.webBrowserMaps.Document.InvokeScript("knLoadMap");
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }


        /// <summary>
        /// Locates the given users on the map through knLocate with arguments ("ADD", users, null,
        /// null), only when loaded.
        /// </summary>
        public int LocateUsers(string strUsers)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knLocate", new object[] { "ADD", strUsers, null, null });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Function to locate last saved map member details
        /// </summary>
        /// <param name="contacts">contacts text saved by user</param>
        /// <param name="groups">Groups text saved by user</param>
        /// <returns>success/failure</returns>
        public int LocateLastSavedMapMemberDetails(string contacts, string groups)
        {
            // Both saved strings are logged before the call. The page receives them as the second
            // and third knLocate-style arguments, after "ADD".
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "contacts DETAILS " + contacts);
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "groups DETAILS " + groups);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knLocateLastLocatedMemOnMap", new object[] {"ADD", contacts, groups, null });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }


        /// <summary>
        /// Locates groups through knLocate with users null and groups in the third argument, only
        /// when loaded.
        /// </summary>
        public int LocateGroups(string strGroups)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knLocate", new object[] { "ADD", null, strGroups, null });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Same script call as LocateGroups, for a single group string.
        /// </summary>
        public int LocateGroup(string strGroup)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knLocate", new object[] { "ADD", null, strGroup, null });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Locates users and groups together. The audit entry is written only after the page call
        /// succeeds while the map is loaded.
        /// </summary>
        public int LocateUsersGroup(string strUsers, string strGroup)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                {
                    this.webBrowserMaps.Document.InvokeScript("knLocate", new object[] { "ADD", strUsers, strGroup, null });
                    // This audit goes through m_tUIInterface, so it needs setResourceManager to
                    // have run. A null interface is caught by the block below.
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.Audit, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Locate, Direction.Outbound, String.Format("Locate request sent to map Contacts: {0} Groups :{1}", strUsers, strGroup)));
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Stores the last located members in the page when loaded. Failures are displayed but not
        /// logged.
        /// </summary>
        public int UpdateLastMapMembers(string strLastMapMembers)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knSetLastLocatedMem", new object[] { strLastMapMembers });
            }
            catch (Exception x)
            {
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Returns the page's map attributes as a .NET array, or null when the map is not loaded,
        /// the script returns nothing, or an error occurs.
        /// </summary>
        public object[] GetMapParams()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            object[] result;
            try
            {
                // Until the map page has loaded (status 3) its script is not there: nothing to read.
                object arrayObject = _mapLoadStatus == 3 ? this.webBrowserMaps.Document.InvokeScript("knGetMapAttributes", null) : null;
                // ConvertJsArray turns a null input into a null result, so callers must handle
                // null here.
                result = ConvertJsArray(arrayObject);
            }
            catch (Exception x)
            {
                result = null;
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;

        }

        /// <summary>
        /// Returns the members currently shown on the map, with the same null cases as
        /// GetMapParams.
        /// </summary>
        public object[] GetLastMapMembers()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            object[] result;
            try
            {
                object arrayObject = _mapLoadStatus == 3 ? this.webBrowserMaps.Document.InvokeScript("knGetCurrentMembers", null) : null;
                result = ConvertJsArray(arrayObject);

            }
            catch (Exception x)
            {
                result = null;
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;

        }

        /// <summary>
        /// Returns the groups currently shown on the map, using the same conversion and null cases.
        /// </summary>
        public object[] GetLastMapGroups()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            object[] result;
            try
            {
                object arrayObject = _mapLoadStatus == 3 ? this.webBrowserMaps.Document.InvokeScript("knGetCurrentGroups", null) : null;

                result = ConvertJsArray(arrayObject);
            }
            catch (Exception x)
            {
                result = null;
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;

        }

        /// <summary>
        /// Copies a script array into object[] by late binding: it reads the "length" property,
        /// then properties named "0", "1" and so on. For example, a two-item array gives length 2
        /// and reads "0" and "1".
        /// </summary>
        private object[] ConvertJsArray(object jsArray)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            object[] result = null;
            try
            {
                // A null input, or DBNull, gives a null result instead of an empty array.
                if (jsArray != null && jsArray != DBNull.Value)
                {
                    // Get the length of the array
                    int length = (int)jsArray.GetType().InvokeMember("length",
                        System.Reflection.BindingFlags.GetProperty, null, jsArray, new object[] { });

                    LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "arrayLength:" + length);
                    // The array is allocated before the loop. If a later read throws, the partly
                    // filled array is returned, with null in the unread slots.
                    result = new object[length];
                    // Retrieve each item in the array
                    for (int i = 0; i < length; i++)
                    {
                        // Each index is read as a property whose name is the index as a string,
                        // such as "0" or "1".
                        result[i] = jsArray.GetType().InvokeMember(
                            i.ToString(), System.Reflection.BindingFlags.GetProperty, null, jsArray, new object[] { });
                        LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, String.Format("array[{0}] : {1}\n ", i, result[i])); // 1 is the item value.
                    }
                }

            }
            catch (Exception x)
            {
                Console.WriteLine(x.ToString());
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return result;

        }


        /// <summary>
        /// Must run before the form loads. It supplies the resource manager, module loader and UI
        /// interface used by most other members, and then sets the caption. The ref parameters are
        /// only read. Always returns 0.
        /// </summary>
        public int setResourceManager(ref ResourceManager tResourceManager, ref IModuleLoader tModuleInterface, IUIInterface tUIInterface)
        {
            try
            {

                m_resourceManager = tResourceManager;
                this.m_tUIInterface = tUIInterface;
                this.m_tModuleLoader = tModuleInterface;
                // If tResourceManager is null, this throws after the three fields have already
                // been stored.
                this.Text = m_resourceManager.GetString("frmMapsName");
            }
            catch (Exception x)
            {
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            return 0;
        }

        public void ActivateControls()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                MessageBox.Show("LoadMap");

            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Called by the page when the map has finished loading. Only the first call does anything:
        /// it stops the map timer, writes the completed audit, sets state 3 and tells the UI, which
        /// shows the close button.
        /// </summary>
        public void MapLoadStatus()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus != 3)
                {
                    // The expiry handler also checks for state 3, so a tick that arrives between
                    // this stop and the assignment below still does nothing once 3 is set.
                    timerMapLoadStop();
                    string audit = String.Format(m_tModuleLoader.GetAuditDetails()[AuditCommands.MAPLOAD_COMPLETED].Message);
                    m_tModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.MAPLOAD_COMPLETED, audit);

                    _mapLoadStatus = 3;
                    // Shows Map Close Button
                    m_tUIInterface.mapLoadNotification();
                }

            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Writes a page log line at Verbose level as "module&gt;&gt;&gt;&gt;&gt;message".
        /// </summary>
        public void LogMapDetails(String logMode, String moduleName, String message)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // logMode must parse as an integer. A value such as "x" throws FormatException,
                // and only the format error is logged, not the message. Any numeric value logs the
                // message.
                int mode = Convert.ToInt32(logMode);
                {
                    try
                    {
                        LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, moduleName + ">>>>>" + message);
                    }
                    catch (Exception x)
                    {
                        LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
                    }
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, "Incorrect log mode format : " + x.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Starts a call from map selections. Exactly one number starts a one-to-one call; any
        /// other count starts an ad hoc call after the UI has validated the count.
        /// </summary>
        public void MapMakeCall(object jsParticipants, object jsName)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Object[] jsNumArray, jsNameArray;
            try
            {
                // The page passes script arrays. A null array makes the Length check below throw,
                // and the exception is caught and displayed.
                jsNumArray = ConvertJsArray(jsParticipants);
                jsNameArray = ConvertJsArray(jsName);

                if (jsNumArray.Length == 1)
                {
                    OneToOneCallReqDetails oneOnOneReqDetails = new OneToOneCallReqDetails();
                    oneOnOneReqDetails.MDN = jsNumArray[0].ToString();
                    // Assumes the name array has at least one entry, matching the number array. An
                    // empty name array throws here.
                    oneOnOneReqDetails.Name = jsNameArray[0].ToString();
                    oneOnOneReqDetails.SourceID = MakeCallSource.Maps;
                    CallStateManager.Instance.InitiateCall(oneOnOneReqDetails);
                }
                else
                {
                    AdhocCallReqDetails adhoCallReqDetails = new AdhocCallReqDetails();
                    // Number and name lists are copied in page order, so name positions match
                    // number positions.
                    adhoCallReqDetails.MdnList = new ArrayList(jsNumArray);
                    adhoCallReqDetails.NameList = new ArrayList(jsNameArray);
                    adhoCallReqDetails.SourceID = MakeCallSource.Maps;
                    // The ad hoc call is started only when the UI accepts the participant count. A
                    // rejected count ends the method without any message from here.
                    if (m_tUIInterface.AdhocCallValidation(adhoCallReqDetails.MdnList.Count))
                    {
                        CallStateManager.Instance.InitiateCall(adhoCallReqDetails);
                    }
                }
            }
            catch (Exception x)
            {
                jsNumArray = null;
                jsNameArray = null;
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            Console.WriteLine("MapMakeCall");
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Sends an IPA only when exactly one number is selected. With more numbers, or none, the
        /// method does nothing.
        /// </summary>
        public void MapSendIPA(object jsParticipants, object jsName)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Object[] jsNumArray;
            try
            {
                jsNumArray = ConvertJsArray(jsParticipants);
                ConvertJsArray(jsName);

                if (jsNumArray.Length == 1)
                {
                    m_tUIInterface.sendIPA(jsNumArray[0].ToString());
                }

            }
            catch (Exception x)
            {
                jsNumArray = null;
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            Console.WriteLine("MapMakeCall");
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Passes the page's availability flag to the UI. A non-bool value fails the unboxing cast
        /// and the error is displayed.
        /// </summary>
        public void UpdateMapsAvailability(object jsMapAvailabilityStatus)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                m_tUIInterface.UpdateMapAvailability((bool)jsMapAvailabilityStatus);
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());

                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Last saved map position and zoom, kept as strings. InitializeDefaultLocation seeds them,
        /// and SaveMapParameters compares and updates them to avoid saving an unchanged position.
        /// </summary>
        string oldlat = String.Empty;
        string oldlon = String.Empty;
        string oldzoom = String.Empty;

        /// <summary>
        /// Called by the page with a JSON settings string. It stores language, auto-track, opacity
        /// and radius type in the database, saves the position only when it has changed, and shows
        /// one confirmation when anything was stored.
        /// </summary>
        public void SaveMapParameters(object jsMapParameters)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            MapParameters objMapParams = null;
            // -1 means the position was not saved in this call, so only a positive count from
            // SaveMapParameters counts as a change.
            int recordCount = -1;
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Verbose, string.Format("Map Parameters getting from Map : {0}", jsMapParameters));
                //Deserialize the jSon to MapParameters object
                try
                {
                    // The argument must be a string. A non-string value or bad JSON ends the
                    // method here, after an error log and without the exit log.
                    objMapParams = new JavaScriptSerializer().Deserialize<MapParameters>((String)jsMapParameters);
                }
                catch (Exception)
                {
                    LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, "Deserialize failed from jSon to MapParameters.");
                    return;
                }

                if (objMapParams != null)
                {
                    // Each UpdateParamValues result is tested against 0 in the condition below.
                    // That condition treats 0 as a successful update.
                    int retStatus1 = m_tModuleLoader.GetDBInterface().UpdateParamValues("MAPLANGUAGE", objMapParams.Language,null);
                    int retStatus2 = m_tModuleLoader.GetDBInterface().UpdateParamValues("AUTOTRACK", objMapParams.AutoTrack,null);
                    int retStatus3 = m_tModuleLoader.GetDBInterface().UpdateParamValues("SEL_OPACITY", objMapParams.Opacity,null);
                    int retStatus4 = m_tModuleLoader.GetDBInterface().UpdateParamValues("MAPRADIUSTYPE", objMapParams.RadiusType.ToString(), null);
                    // The strings are compared exactly. For example, lat "10.5" against a stored
                    // "10.50" counts as a change.
                    if (oldlat != objMapParams.Lat || oldlon != objMapParams.Long || oldzoom != objMapParams.ZoomLevel)
                    {
                        
                        // The zoom must be an integer string: "12" gives 12, while "12.5" throws
                        // FormatException, which the outer catch displays.
                        recordCount = m_tUIInterface.SaveMapParameters(Convert.ToInt32(objMapParams.ZoomLevel), objMapParams.Lat, objMapParams.Long);
                    }


                    // One message box covers every update. It appears if any parameter update
                    // returned 0 or the position save reported at least one record.
                    if (retStatus1 == 0 || retStatus2 == 0 || retStatus3 == 0 || recordCount > 0 || retStatus4 == 0)
                    {
                        MessageBox.Show(m_resourceManager.GetString("txtMapSettingsSaved"), m_resourceManager.GetString("txtMapSettings"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "No Changes has been updated to Database.");
                    }
                    // The stored position is updated even when nothing was written, so the next
                    // call compares against what the page last sent.
                    oldlat = objMapParams.Lat;
                    oldlon = objMapParams.Long;
                    oldzoom = objMapParams.ZoomLevel;
                }
                else
                {
                    LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "INVALID PARAMETERS");
                }

            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Blocks closing while the hidden button is disabled. Maps_Load disables it, so the form
        /// cancels every close request after loading.
        /// </summary>
        private void frmMaps_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (m_btnFormCloseDisable.Enabled == false)
                e.Cancel = true;
            else
                e.Cancel = false;
        }


        /// <summary>
        /// Read-only view of the script load state: 0, 2 or 3 as described on
        /// _mapScriptsLoadStatus.
        /// </summary>
        public int ScriptStatus
        {
            get { return _mapScriptsLoadStatus; }
        }

        /// <summary>
        /// Read-only view of the map load state. Callers can check for 3 before using the push
        /// methods.
        /// </summary>
        public int LoadStatus
        {
            get { return _mapLoadStatus; }

        }


        /// <summary>
        /// Shows an error message inside the current page through the page's own error display.
        /// Invoke runs the script call on the UI thread and waits for it, whichever thread calls
        /// this method.
        /// </summary>
        public void frmMaps_MapLoadError(string errorMessage)
        {

            MethodInvoker mi = null;
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (mi == null)
                    mi = delegate
                    {
                        webBrowserMaps.Document.InvokeScript("knShowMapLoadErrorMessage", new object[] { errorMessage });
                    };
                // Invoke needs the form's window handle to exist. Without it the call throws, and
                // the error is logged and displayed.
                this.Invoke(mi);
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns the page's answer to knInitMap as an integer. 0 means the map can initialize; a
        /// null result or an error keeps the default of 1, which DOMLoadedNotification treats as
        /// failure.
        /// </summary>
        private int MapIECheck()
        {
            int mapLoaded = 1;
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                Object result = webBrowserMaps.Document.InvokeScript("knInitMap");
                if (result != null)
                {
                    // Convert.ToInt32 accepts both a numeric result and a numeric string such as
                    // "0".
                    mapLoaded = Convert.ToInt32(result);
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return mapLoaded;
        }

        /// <summary>
        /// Catches a map-address page that finished loading but is not the expected map page, such
        /// as a server error page, and replaces it with the retry page.
        /// </summary>
        private void webBrowserMaps_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // The title comparison ignores case. The retry page is written through
                // DocumentText, so its address is not _mapUrl and this check does not fire again
                // for it.
                if (this.webBrowserMaps.ReadyState == WebBrowserReadyState.Complete &&
                                    e.Url == _mapUrl && this.webBrowserMaps.DocumentTitle.ToLower() != "PoC Dispatcher Map Service".ToLower())
                {
                    // The script timer stops because the failure is already known, so its expiry
                    // handler does not write a second failure page.
                    timerScriptLoadStop();
                    SetImageSrctoWebBrowser(m_resourceManager.GetString("txtMapLoadFailedRetry"));
                }
            }
            catch (Exception)
            {
                //Suppress exception here, it is intentionally not logged.
            }


        }

        /// <summary>
        /// Attached only after a successful DOM load. Script errors are logged and marked handled,
        /// so no script error dialog appears.
        /// </summary>
        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // Ignore the error and suppress the error dialog box. 
            try
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, String.Format("Map Script Error :: Line Number : {0} , Desc : {1} , URL : {2} ", e.LineNumber, e.Description, e.Url));

                // Mark the event as handled, since we don't want any error
                // dialogs.
                e.Handled = true;

                // Focus goes back to the page window after an error is handled.
                webBrowserMaps.Document.Window.Focus();
            }
            catch (Exception x) { LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, "Error in Window_Error :: " + x.Message); }

        }

        /// <summary>
        /// Called by page script once its DOM is ready. It checks that the map page loaded, records
        /// the script state, and then either starts map initialization or shows a version error.
        /// </summary>
        public void DOMLoadedNotification()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Calls from any other address, including the retry page, are ignored.
                if (this.webBrowserMaps.Url == _mapUrl)
                {
                    // The expected page title marks a correct load; any other title at the map
                    // address is treated as a script load failure.
                    if (this.webBrowserMaps.DocumentTitle.ToLower() == "PoC Dispatcher Map Service".ToLower())
                    {
                        // The completed audit is written only on the first change to state 3.
                        if (_mapScriptsLoadStatus != 3)
                        {
                            string audit = String.Format(m_tModuleLoader.GetAuditDetails()[AuditCommands.MAPSCRIPTLOAD_COMPLETED].Message);
                            m_tModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.MAPSCRIPTLOAD_COMPLETED, audit);

                        }
                        _mapScriptsLoadStatus = 3;

                        // Timer stop, error hook and initialization all need the UI interface.
                        // When it is null, only the state and the audit change.
                        if (m_tUIInterface != null)
                        {
                            timerScriptLoadStop();

                            /*
                             * Added Map Windows_Error to Successfull Dom loaded Case. 
                             * So that any error found after successfull load of map html, would be suppressed and would be logged.
                             */
                            this.webBrowserMaps.Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);

                            /*
                             * To Check if the correct IE version present.
                             */
                            if (MapIECheck() == 0)
                            {
                                // Lets the application push its initial settings now that
                                // knInitMap has returned 0.
                                m_tUIInterface.mapInitialization();

                               
                            }
                            else
                            {
                                string OSVersion = Regex.Replace(OsVersionHelper.GetOSName(true), @"\s", "");
                                if (OSVersion.ToLower().Contains("Windows 10".ToLower()))
                                {
                                    frmMaps_MapLoadError(m_resourceManager.GetString("txtMapIENotInstalledInWin10"));
                                }
                                else
                                {
                                    frmMaps_MapLoadError(m_resourceManager.GetString("txtMapIENotInstalled"));
                                }
                                
                                // Returns before the exit log. Script state stays 3 while the map
                                // is never initialized, so map-state checks keep failing until the
                                // map load timer or a retry changes things.
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A wrong page at the map address is audited as a script failure only on
                        // the change into state 2.
                        if (_mapScriptsLoadStatus != 2)
                        {
                            string audit = String.Format(m_tModuleLoader.GetAuditDetails()[AuditCommands.MAPSCRIPTLOAD_FAILED].Message);
                            m_tModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.MAPSCRIPTLOAD_FAILED, audit);
                           
                        }
                        _mapScriptsLoadStatus = 2;

                        // Replaces the page with the retry image and reason text. The timer stop
                        // follows, so the expiry handler does not redraw it.
                        SetImageSrctoWebBrowser(m_resourceManager.GetString("txtMapLoadFailedRetry"));
                        timerScriptLoadStop();
                    }
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        public void ApplyFontSettings(System.Drawing.Font tHeaderFont, System.Drawing.Font tGenericFontFamily)
        {
        }


        /// <summary>
        /// Arms the map-load timer for _mapLoadExpiry. Calling it again restarts the timer with the
        /// same single handler.
        /// </summary>
        private void timerMapLoadStart()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            _timerMapLoad.Interval = _mapLoadExpiry;
            // Removing before adding keeps exactly one subscription. A new delegate for the same
            // method and target matches the one already attached, so repeated starts never stack
            // handlers.
            _timerMapLoad.Elapsed -= new ElapsedEventHandler(timerMapLoad_Expired);
            _timerMapLoad.Elapsed += new ElapsedEventHandler(timerMapLoad_Expired);
            // The timer repeats by default, but timerMapLoad_Expired stops it on its first tick,
            // so it fires only once per start.
            _timerMapLoad.Start();
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Arms the script-load timer in the same way as timerMapLoadStart, with the same 60-second
        /// expiry and remove-then-add subscription.
        /// </summary>
        private void timerScriptLoadStart()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            _timerScriptLoad.Interval = _mapLoadExpiry;
            _timerScriptLoad.Elapsed -= new ElapsedEventHandler(timerScriptLoad_Expired);
            _timerScriptLoad.Elapsed += new ElapsedEventHandler(timerScriptLoad_Expired);
            _timerScriptLoad.Start();
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Stops the map-load timer. Errors are logged and not rethrown, so the callers in the
        /// success and expiry paths continue.
        /// </summary>
        private void timerMapLoadStop()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _timerMapLoad.Stop();
            }
            catch(Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Stops the script-load timer. Any error is only logged.
        /// </summary>
        private void timerScriptLoadStop()
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _timerScriptLoad.Stop();
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Runs on a thread-pool thread after 60 s without a map success. It stops the timer, marks
        /// the map as failed unless it already reached 3, and shows the retry page on the UI
        /// thread.
        /// </summary>
        private void timerMapLoad_Expired(object sender, ElapsedEventArgs e)
        {
            string audit;
            MethodInvoker mi = null;
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Stopping first makes this a single-shot expiry, even though the timer would
                // otherwise keep repeating.
                timerMapLoadStop();

                if (_mapLoadStatus != 3)
                { 
                    // The failure audit is written only on the change into state 2, matching the
                    // other failure paths.
                    if (_mapLoadStatus != 2)
                    {
                        audit = String.Format(m_tModuleLoader.GetAuditDetails()[AuditCommands.MAPLOAD_FAILED].Message);
                        m_tModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.MAPLOAD_FAILED, audit);

                    }
                    _mapLoadStatus = 2;
                   
                    if (mi == null)
                        mi = delegate
                        {
                            SetImageSrctoWebBrowser(m_resourceManager.GetString("txtMapLoadFailedRetry"));
                        };
                    // DocumentText must be set on the UI thread, so the page change is marshalled
                    // with Invoke from this timer thread.
                    this.Invoke(mi);
                }

            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Script-load counterpart of timerMapLoad_Expired. After 60 s without
        /// DOMLoadedNotification reaching 3, it marks the scripts as failed and shows the retry
        /// page through Invoke.
        /// </summary>
        private void timerScriptLoad_Expired(object sender, ElapsedEventArgs e)
        {
            string audit;
            MethodInvoker mi = null;
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                timerScriptLoadStop();
                // When DOMLoadedNotification has already set 3, the expiry does nothing apart from
                // the stop above.
                if (_mapScriptsLoadStatus != 3)
                {
                    if (_mapScriptsLoadStatus != 2)
                    {
                        audit = String.Format(m_tModuleLoader.GetAuditDetails()[AuditCommands.MAPSCRIPTLOAD_FAILED].Message);
                        m_tModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.MAPSCRIPTLOAD_FAILED, audit);

                    }
                    _mapScriptsLoadStatus = 2;
                   
                    if (mi == null)
                        mi = delegate
                        {
                            string webPage = this.webBrowserMaps.Url?.AbsolutePath;
                            SetImageSrctoWebBrowser(m_resourceManager.GetString("txtMapLoadFailedRetry"));
                        };
                    this.Invoke(mi);
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sends group member details to the page without a load-status check or a try block, so
        /// script errors go to the caller.
        /// </summary>
        internal void GroupMemberModified(string grpMemDetails)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            this.webBrowserMaps.Document.InvokeScript("knUpdateGroupInformation", new object[] { grpMemDetails });

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "GROUP DETAILS " + grpMemDetails);

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }

        public void MapNotifyMemberOnRoute(object jsMapParameters)
        {            
        }

        /// <summary>
        /// Checks an on-demand location request against database limits and shows a taskbar message
        /// when it is rejected. For Start requests, the number of requested MDNs must fit in the
        /// remaining capacity of the chosen type.
        /// </summary>
        private bool ValidateODLRequest(ODLReqParams odLocReqParams)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Both limits are read as integers from database parameters before the request
                // type is examined. An unparsable value throws into the catch below.
                int maxContiniousLocCount = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("ODLMAXCONTINIOUSCOUNT"));
                int maxSnapshotLocCount = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("ODLMAXSNAPSHOTCOUNT"));
              

                if (odLocReqParams.reqParam == MapOnDemandReqParams.Start)
                {
                    if (odLocReqParams.reqType == MapOnDemandReqType.Onetime)
                    {
                        int currentSnapShotCount = m_tModuleLoader.GetDBInterface().GetOnDemandLocMembersCount(ODLReqType.ONETIME);

                        // Remaining capacity is the maximum minus the members already active. For
                        // example, a maximum of 10 with 7 active allows 3, so 4 requested MDNs are
                        // rejected and 3 are accepted.
                        if (odLocReqParams.MDNS.Count > maxSnapshotLocCount - currentSnapShotCount)
                        {
                            // The "(x)" marker in the resource text is replaced with the
                            // configured maximum.
                            m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtODLCaption"), m_resourceManager.GetString("txtODLMaxOnetimeCountLimit").Replace("(x)", maxSnapshotLocCount.ToString()), NotificationStatus.Failed);
                            return false;
                        }
                        // Only accepted one-time requests show a success notice. Accepted periodic
                        // requests fall through to the final return true without one.
                        m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtODLCaption"), m_resourceManager.GetString("txtODLRequestSent"), NotificationStatus.Successfull);
                        return true;

                    }
                    else if (odLocReqParams.reqType == MapOnDemandReqType.Periodic)
                    {
                        int currentContiniousCount = m_tModuleLoader.GetDBInterface().GetOnDemandLocMembersCount(ODLReqType.PERIODIC);
                        if (odLocReqParams.MDNS.Count > maxContiniousLocCount - currentContiniousCount)
                        {
                            m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtODLCaption"), m_resourceManager.GetString("txtODLMaxContiniousCountLimit").Replace("(x)", maxContiniousLocCount.ToString()), NotificationStatus.Failed);
                            return false;
                        }
                    }

                }
                else if (odLocReqParams.reqParam == MapOnDemandReqParams.AllStop)
                {
                    // AllStop is rejected when no periodic requests are active to stop.
                    int currentPeriodicForMapandNotCTH = m_tModuleLoader.GetDBInterface().GetOnDemandLocMembersCount(ODLReqType.StopFOrFleetRefresh);
                    if (currentPeriodicForMapandNotCTH == 0)
                    {
                        m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtODLCaption"), m_resourceManager.GetString("txtODLNOFleetRefresh"), NotificationStatus.Failed);
                        return false;
                    }
                }

            }
            catch (Exception x)
            {
                // An exception is logged, and execution falls through to return true, so the
                // request is still treated as valid.
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return true;
        }

        /// <summary>
        /// Called by the page with an on-demand location request in JSON. It removes MDNs already
        /// being processed, validates the request, shows the MDNs on the map, and posts the request
        /// to the engine, splitting large Start requests into chunks.
        /// </summary>
        public void knReqForOnDemandLocation(object jsMapParameters)
        {
            try
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ODL Req Map to UI jSon::" + jsMapParameters.ToString());
                // The argument must be a string of ODLReqParams JSON. Otherwise the exception is
                // caught below and only logged.
                ODLReqParams odLocReqParams = new JavaScriptSerializer().Deserialize<ODLReqParams>((String)jsMapParameters);

                //Remove already processing MDNS from the list if the Onetime request initiates multiple request
                if (odLocReqParams.reqParam == MapOnDemandReqParams.Start && odLocReqParams.reqType == MapOnDemandReqType.Onetime)
                {
                    // Filtering runs only when one-time requests are already active. The database
                    // returns only the MDNs that are not yet in progress.
                    int onetimeContinioslocationCount = m_tModuleLoader.GetDBInterface().GetOnDemandLocMembersCount(ODLReqType.ONETIME);
                    if(onetimeContinioslocationCount > 0)
                        {
                        odLocReqParams.MDNS = m_tModuleLoader.GetDBInterface().GetNonProcessingODLList(odLocReqParams.MDNS);
                        // When every MDN is already in progress, the user is told and nothing is
                        // sent.
                        if (odLocReqParams.MDNS == null || odLocReqParams.MDNS.Count == 0)
                        {
                            m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtODLCaption"), m_resourceManager.GetString("txtODLOnetimeReqForAlreadyInProcess"), NotificationStatus.Failed);
                            return ;
                        }
                        }
                }
                

                if (ValidateODLRequest(odLocReqParams))
                {
                    LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Informational, "Validation successfull.");

                    // Largest number of MDNs posted in one engine request. A value of 0 makes the
                    // chunk arithmetic below divide by zero, which is caught and logged.
                    int maxODLPerMultipleThread = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("ODLMAXMEMBERCOUNT"));
                    
                    if (odLocReqParams.reqParam == MapOnDemandReqParams.Start)
                    {
                        // A separate request object carries each chunk's MDNS, while type,
                        // interval and duration are copied once from the incoming request.
                        ODLReqParams odLocalReqParams = new ODLReqParams();
                        odLocalReqParams.reqParam = odLocReqParams.reqParam;
                        odLocalReqParams.reqType = odLocReqParams.reqType;
                        odLocalReqParams.Interval = odLocReqParams.Interval;
                        odLocalReqParams.Duration = odLocReqParams.Duration;

                        if (odLocReqParams.MDNS.Count > maxODLPerMultipleThread)
                        {
                            // The chunk count is rounded up. For example, 25 MDNs with a chunk
                            // size of 10 gives 25 / 10 + 1 = 3 chunks.
                            int multipleThreadCount = odLocReqParams.MDNS.Count % maxODLPerMultipleThread == 0 ? 
                                                            odLocReqParams.MDNS.Count / maxODLPerMultipleThread : 
                                                                    odLocReqParams.MDNS.Count / maxODLPerMultipleThread + 1;
                            int iStartIndex = 0;
                            int iCountValue = 0;

                            for (int iCount = 0; iCount < multipleThreadCount; iCount++)
                            {
                                if (iCount == (multipleThreadCount - 1))
                                {
                                    // The last chunk takes the rest: with 25 MDNs, chunks start at
                                    // 0, 10 and 20, and the last one has 25 - 20 = 5.
                                    iCountValue = odLocReqParams.MDNS.Count - iStartIndex;
                                }
                                else
                                {
                                    iCountValue = maxODLPerMultipleThread;
                                }
                                // GetRange copies the slice, and each chunk is serialized right
                                // after it is set, so reusing odLocalReqParams does not mix the
                                // chunks.
                                odLocalReqParams.MDNS = odLocReqParams.MDNS.GetRange(iStartIndex, iCountValue);
                                // The page is told about each chunk's MDNs before that chunk is
                                // posted to the engine.
                                SendValidatedODLListToMap(odLocalReqParams);
                                string odLocReqParams1 = new JavaScriptSerializer().Serialize(odLocalReqParams);
                                m_tUIInterface.PostODLReqToEngineLayer(odLocReqParams1);
                                iStartIndex = iStartIndex + maxODLPerMultipleThread;
                            }
                        }
                        else
                        {
                            // A list within the limit goes as one piece, and the engine receives
                            // the request reserialized with its filtered MDNS list.
                            odLocalReqParams.MDNS = odLocReqParams.MDNS;
                            SendValidatedODLListToMap(odLocalReqParams);
                            // The single request posted here is the full deserialized object,
                            // including any filtering done above, not the original page text.
                            m_tUIInterface.PostODLReqToEngineLayer(new JavaScriptSerializer().Serialize(odLocReqParams));
                        }

                    }
                    else
                    {
                        // Stop and other non-Start requests go to the engine as the raw page JSON,
                        // unchanged.
                        m_tUIInterface.PostODLReqToEngineLayer((String)jsMapParameters);
                    }
                    // The log shows the original page JSON even when chunks or a filtered list
                    // were posted.
                    LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ODLRequest jSon send to UI: " + (String)jsMapParameters);
                }
                else
                {
                    LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ODLRequest Validation Failed. jSon :: " + (String)jsMapParameters);
                    // A rejected request ends here. ValidateODLRequest has already shown any user
                    // message.
                    return;
                }

                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }
        }

        /// <summary>
        /// Tells the page which MDNs passed validation. Only ValidatedMDNS is filled in; the three
        /// retrieval lists are sent as null.
        /// </summary>
        private void SendValidatedODLListToMap(ODLReqParams odLocReqParams)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "START ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                ODLStatusParams odlSatsucParam = new ODLStatusParams();
                odlSatsucParam.reqParam = odLocReqParams.reqParam;
                odlSatsucParam.reqType = odLocReqParams.reqType;
                odlSatsucParam.RetriveingMDNS = null;
                odlSatsucParam.RetriveingErrorMDNS = null;
                odlSatsucParam.RetriveingCompletedMDNS = null;
                odlSatsucParam.ValidatedMDNS = odLocReqParams.MDNS;

                // MapODLSetIcon forwards the JSON only when the map is loaded, so validated lists
                // for an unloaded map are dropped.
                MapODLSetIcon(new JavaScriptSerializer().Serialize(odlSatsucParam));

                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "Send Validated ODL List To Map successfull.");
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
            }

            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sends on-demand location status JSON to the page when the map is loaded. Otherwise the
        /// call does nothing.
        /// </summary>
        public void MapODLSetIcon(Object m_strJSONString)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knShowOnDemandLocation", new object[] { m_strJSONString });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sends the last-located refresh JSON to the page only after the map has loaded.
        /// </summary>
        public void MapOnDemandShowLastLocated(Object m_strJSONString)
        {
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_mapLoadStatus == 3)
                    this.webBrowserMaps.Document.InvokeScript("knShowLastLocationRefreshOnMap", new object[] { m_strJSONString });
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
                ExceptionManager.Instance.Display(x.Message, x, FormDisplayType.MessageBox);
            }
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Encodes an image as Base64 PNG text for a data URI. A null image or a save failure
        /// returns an empty string after logging.
        /// </summary>
        public static string Base64Encoded(Image image)
        {
            string Image = string.Empty;
            try
            {
                using (MemoryStream MS = new MemoryStream())
                {
                    image.Save(MS, System.Drawing.Imaging.ImageFormat.Png);
                    byte[] ByteImage = MS.ToArray();
                    Image = Convert.ToBase64String(ByteImage);
                }
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, " " + x.ToString());
            }

            return Image;
        }

        /// <summary>
        /// Shows the load failure reason with a retry image that calls RetryMap on click.
        /// </summary>
        private void SetImageSrctoWebBrowser(String strReason)
        {
            try
            {
                // The image calls window.external.RetryMap when clicked, which reaches RetryMap
                // through ObjectForScripting. The image bytes come from the imgMapRetry resource.
                var img = "<img title=" + m_resourceManager.GetString("txtMapRetry") + " style=cursor:hand; onclick=window.external.RetryMap(); src='data:image/png;base64," + Base64Encoded((System.Drawing.Image)m_resourceManager.GetObject("imgMapRetry")) + "' />";
                // strReason is a format string: {0} is the retry image, {1} a line break tag and
                // {2} the current time. For example, "Failed{1}{0}" puts the image on a new line
                // after the text.
                string contentData = "<html><head></head><body><br/>" +
                      String.Format(strReason, img, "</br>", DateTime.Now) + "</body></html>";
                // Setting DocumentText replaces the map page with a local page whose address is
                // not _mapUrl. Any failure in this method is dropped without logging.
                webBrowserMaps.DocumentText = contentData;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Called from the retry image. It repeats browser setup, which restarts the script timer
        /// and navigates to _mapUri again. The status fields are not reset here; they change only
        /// when the new load succeeds or times out.
        /// </summary>
        public void RetryMap()
        {
            try
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                SetupWebBrowser();
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception x)
            {
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Error, x.ToString());
            }
        }

        private void webBrowserMaps_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // KeyData includes modifier keys, so only a plain F1 opens help; Shift+F1 does not
            // match.
            if (e.KeyData == (Keys.F1))
                m_tUIInterface.openHelpPage();
        }

        private void frmMaps_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
        }

        /// <summary>
        /// Reads the radius type from the database and sends it to the page as an integer. There is
        /// no try block or load-status check, so a parse or script error goes to the caller.
        /// </summary>
        public void SetMapRadiusType()
        {

            int mapRadiusType = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("MAPRADIUSTYPE"));
            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Verbose, "Sending Radius Type to Map. Value : " + mapRadiusType);
            this.webBrowserMaps.Document.InvokeScript("knChangeFndLocLabel", new object[] { mapRadiusType });
        }

    }
}
