/*
 * Handles the start-up of the database layer and a set of lookups over its in-memory tables.
 * InitializeDBLayer must run first: it stores the module loader, creates the Npgsql connections,
 * the background worker and the JSON serializer, then runs a fixed sequence of Prepare steps. One
 * of those steps identifies this machine's DispatcherInfo row by trying each local Ethernet or
 * Wi-Fi MAC address as the HardwareID. StartProcessing runs afterwards: it takes a
 * ResourceManager, loads the icons, prepares the call and contact tables, starts the worker and
 * builds the client-type/presence image map. Most failures are caught, logged through
 * postLoggertNotification and shown by ExceptionManager instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Data;
using System.Net.NetworkInformation;
using System.Web;

using ModuleLoader;

using NpgsqlTypes;
using Npgsql;

using System.Drawing;
using System.Net.Sockets;

using Dispatcher.Exception;
using System.Web.Script.Serialization;
using System.Linq;
using System.Resources;
using DispatcherShared;
using System.Configuration;
using Dispatcher_Queue;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        /// <summary>
        /// Replaces clntTypPresenceImgMap with a new dictionary keyed by CompositeKey (client type
        /// plus presence). Each of the 15 listed client types gets four entries, one each for
        /// OFFLINE, DND, ONLINE and UNASSIGNED, so the map ends with 60 entries. Images come from
        /// GetIMageFromResource, so m_tResourceManager must already be set; StartProcessing assigns
        /// it before calling this method. A type/presence pair not listed here has no entry, and a
        /// plain indexer lookup for it would throw KeyNotFoundException.
        /// </summary>
        public void PrepareImageForClientType_Presence()
        {
            // A new dictionary is built on every call, so calling the method again discards the
            // old map instead of adding a second copy of each key.
            clntTypPresenceImgMap = new Dictionary<CompositeKey, Image>();
            // The UNASSIGNED client type reuses the same generic "Offline", "DnD" and "Online"
            // resources that StartProcessing also loads into the m_ImgPresence fields.
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.UNASSIGNED, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("Offline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.UNASSIGNED, Presence = eUserPresenceState.DND }, GetIMageFromResource("DnD"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.UNASSIGNED, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("Online"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.UNASSIGNED, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgHandstGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DESKTOP_APP, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgDesktopClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DESKTOP_APP, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgDesktopClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DESKTOP_APP, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgDesktopClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DESKTOP_APP, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgDesktopClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISPATCH_CLIENT, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgDispatchClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISPATCH_CLIENT, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgDispatchClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISPATCH_CLIENT, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgDispatchClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISPATCH_CLIENT, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgDispatchClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.INTEROP_CLIENT, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgIntrOpClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.INTEROP_CLIENT, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgIntrOpClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.INTEROP_CLIENT, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgIntrOpClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.INTEROP_CLIENT, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgIntrOpClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISP_ONWIFI, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgWifiClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISP_ONWIFI, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgWifiClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISP_ONWIFI, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgWifiClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.DISP_ONWIFI, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgWifiClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_MEMBER, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgNniClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_MEMBER, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgNniClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_MEMBER, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgNniClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_MEMBER, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgNniClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_GROUP, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgNniGrpClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_GROUP, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgNniGrpClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_GROUP, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgNniGrpClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.NNI_SERVER_GROUP, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgNniGrpClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_SERVER_MEMBER, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgThirdPrtyPocClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_SERVER_MEMBER, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgThirdPrtyPocClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_SERVER_MEMBER, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgThirdPrtyPocClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_SERVER_MEMBER, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgThirdPrtyPocClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_CROS_CARRIER_MEMBER, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgCrosCarrierClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_CROS_CARRIER_MEMBER, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgCrosCarrierClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_CROS_CARRIER_MEMBER, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgCrosCarrierClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_CROS_CARRIER_MEMBER, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgCrosCarrierClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_MOBILE, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgThrdPartyMobClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_MOBILE, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgThrdPartyMobClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_MOBILE, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgThrdPartyMobClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_MOBILE, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgThrdPartyMobClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.MOBILE_APP, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgPDRClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.MOBILE_APP, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgPDRClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.MOBILE_APP, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgPDRClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.MOBILE_APP, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgPDRClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_INVALID_MEMBER, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgInvldClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_INVALID_MEMBER, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgInvldClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_INVALID_MEMBER, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgInvldClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_INVALID_MEMBER, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgInvldClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED_MEMBER, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgRsvrdClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED_MEMBER, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgRsvrdClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED_MEMBER, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgRsvrdClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED_MEMBER, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgRsvrdClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_DISPATCH_ENABLED_MEMBER, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgThrdPartyDispClntOffline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_DISPATCH_ENABLED_MEMBER, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgThrdPartyDispClntDnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_DISPATCH_ENABLED_MEMBER, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgThrdPartyDispClntOnline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_DISPATCH_ENABLED_MEMBER, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgThrdPartyDispClntGeneric"));

            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED, Presence = eUserPresenceState.OFFLINE }, GetIMageFromResource("imgRsvrdClnt1Offline"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED, Presence = eUserPresenceState.DND }, GetIMageFromResource("imgRsvrdClnt1Dnd"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED, Presence = eUserPresenceState.ONLINE }, GetIMageFromResource("imgRsvrdClnt1Online"));
            clntTypPresenceImgMap.Add(new CompositeKey { ClientType = ClientTypes.PGW_RESERVED, Presence = eUserPresenceState.UNASSIGNED }, GetIMageFromResource("imgRsvrdClnt1Generic"));

        }

        /// <summary>
        /// Looks up resName in m_tResourceManager and casts the result to Image. A resource that is
        /// not an Image throws InvalidCastException. A missing name returns null, and this method
        /// then substitutes a blank 24x24 bitmap, so callers always get an image. A null
        /// m_tResourceManager throws, which is why this can only run after StartProcessing.
        /// </summary>
        private Image GetIMageFromResource(string resName)
        {
            Image img = (Image)m_tResourceManager.GetObject(resName);

            if (img == null)
            {
                // A new 24x24 Bitmap, whose pixels start fully transparent, stands in for the
                // missing resource so the map never holds a null image.
                Bitmap _myBitmap = new Bitmap(24, 24);
                Graphics gImage = Graphics.FromImage(_myBitmap);
                gImage.FillRectangle(new SolidBrush(Color.Transparent), 0, 24, 24, 24);
                img = _myBitmap;
            }

            return img;
        }

        /// <summary>
        /// Sets the dispatcher ID directly in the DB layer from the UI layer,
        /// instead of relying on the DB layer to fetch it.
        /// </summary>
        public void SetDispatcherID(int dispatcherID)
        {
            DispatcherID = dispatcherID;
        }

        private static void OnHeartBeat_Elapsed(Object source, ElapsedEventArgs e)
        {   
        }
        
        /// <summary>
        /// Returns 0 on success and -1 if any step throws. The steps run in order, so an exception
        /// stops every step after it; a failure in PrepareGroupHandling, for example, leaves all
        /// the later Prepare steps undone. StartProcessing relies on the worker and the module
        /// loader set here, so this method must be called first.
        /// </summary>
        public int InitializeDBLayer(IModuleLoader intfModuleHandler)
        {
            int retVal = 0;
            try
            {
                // The loader is stored before anything else because later code calls into it, for
                // example GetAuditDetails in StartProcessing and GetUIInterface in
                // GetDispatchersOnCall.
                m_intfModuleLoader = intfModuleHandler;

                // Every connection this method creates, and the one in PrepareDispatcherInfo, uses
                // this same connection string.
                m_strConnectionString = DBLayerConstantValue.m_strConnectionString;

                // Set up the DB Layer Worker Thread to process asynchronous tasks
                m_DBLayerBackGroundWorker = new BackgroundWorker();
                // Progress reporting and cancellation are enabled so the DoWork handler can report
                // progress and honour cancellation requests.
                m_DBLayerBackGroundWorker.WorkerReportsProgress = true;
                m_DBLayerBackGroundWorker.WorkerSupportsCancellation = true;

                // The handlers are only attached here. The worker is started by RunWorkerAsync in
                // StartProcessing, so it does not run until that method is called.
                m_DBLayerBackGroundWorker.DoWork += new DoWorkEventHandler(DBLayerBackGroundWorker_DoWork);
                m_DBLayerBackGroundWorker.ProgressChanged += new ProgressChangedEventHandler(DBLayerBackGroundWorker_ProgressChanged);
                m_DBLayerBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DBLayerBackGroundWorker_RunWorkerCompleted);
                
                m_tJSONSerializer = new JavaScriptSerializer();

                // Constructing an NpgsqlConnection does not open it. Separate connection objects
                // are kept for the general connection, the common-data reads and the _odbcCommand
                // path.
                m_DBConnection = new NpgsqlConnection(m_strConnectionString);

                m_OdbcCommonDataConnection = new NpgsqlConnection(m_strConnectionString);

                m_tMutexIPA = new Mutex();

                _odbcConnection = new NpgsqlConnection(m_strConnectionString);
                _odbcCommand = new NpgsqlCommand();
                _odbcCommand.Connection = _odbcConnection;

                // PrepareDispatcherInfo runs first in the sequence. It fills m_dtDispatcherInfo,
                // which QueryDispatcherID and the LastMap accessors read.
                PrepareDispatcherInfo();
                PrepareActionsData();
                PrepareDBAudit();
                PrepareLocationAudit();
                UpdateConvertedLocationInfo();
                PrepareGroupHandling();
                PrepareLastMapMembers();
                PrepareAdhocGroupsAndMembers();
                PrepareDispatcherSettings();
                PrepareRelationOnAdhocGroupsAndMembers();
                PrepareOnDemandDBHandling();
                // PopulateBlinkExpiryTime catches its own errors and falls back to 15, so a bad
                // configuration value cannot make initialization return -1.
                PopulateBlinkExpiryTime();
                PrepareActiveCallList();

                retVal = 0;
                postLoggertNotification(eLogMesssageType.INFO, "INITIALIZED DB LAYER SUCCESSFULLY");
            }
            catch (Exception exp)
            {
                // -1 tells the caller that initialization stopped partway. The exception is both
                // logged and shown to the user.
                retVal = -1;
                
                postLoggertNotification(eLogMesssageType.EXCEPTION, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.ModeLess);
            }
            return retVal;
        }
        /// <summary>
        /// Counts the member rows whose ClientType equals the integer value of DISPATCH_CLIENT and
        /// whose GroupID equals groupId. A null groupId is treated as an empty string. Any
        /// exception, for example from a bad filter, is logged and the method returns 0.
        /// </summary>
        public int GetDispCountInGroup(string groupId)
        {
            int cnt = 0;
            try
            {
                // Single quotes are doubled because the DataTable filter syntax uses quoted string
                // literals; a group id of a'b becomes the literal 'a''b'. The enum's numeric value
                // is written inside quotes and compared as a value, not as the enum name.
                cnt = m_OdbcDataTableGroupsMemberInfo.Select("ClientType = '" + (int)ClientTypes.DISPATCH_CLIENT + "' AND GroupID = '" + (groupId ?? string.Empty).Replace("'", "''") + "'").Count();
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, ex.ToString());
            }
            return cnt;
        }


        /// <summary>
        /// Returns the CDEGroupID of the one non-expired call notification row whose SessionID
        /// equals session, or an empty string if there is none. SingleOrDefault throws
        /// InvalidOperationException when more than one non-expired row matches, and nothing here
        /// catches it. Field&lt;bool&gt; also throws if IsExpired holds DBNull.
        /// </summary>
        public string GetGroupIdForCallSession(string session)
        {
            string grpId = string.Empty;
            DataRow sessionRow = m_OdbcDataTableCallNotification.AsEnumerable()
                .Where(obj => obj.Field<String>("SessionID") == session && !obj.Field<bool>("IsExpired"))
                .SingleOrDefault();
            if (sessionRow != null)
                grpId = sessionRow["CDEGroupID"].ToString();
            return grpId;      
        }

        /// <summary>
        /// Maps participant MDNs to member display names, leaving out this dispatcher's own MDN. A
        /// null or empty list returns an empty list.
        /// </summary>
        public List<string> GetDispatchersOnCall(List<string> particpntList)
        {
            List<string> dispatchersOnCall = new List<string>();
            if(particpntList != null && particpntList.Count()>0)
            {
                // The join pairs each participant string with every member row whose
                // GroupMemberURI equals it. The key is cast to object so it can match the row
                // value; a DBNull URI never matches. A participant with no matching row is
                // dropped.
                dispatchersOnCall = (particpntList.Join(m_OdbcDataTableGroupsMemberInfo.AsEnumerable(),
                                                        mdn => (object)mdn,
                                                        datarow => datarow["GroupMemberURI"],
                                                        (mdn, datarow) => new { mdn = mdn, datarow = datarow })
                                                 .Where(e => e.mdn != m_intfModuleLoader.GetUIInterface().GetDispatchersMDN())
                                                 .Select(e => e.datarow["GroupMemberDisplayName"].ToString())).Distinct().ToList();

                // This second query's result is the one returned. Each display name is read at
                // join time, rows for the dispatcher's own MDN (from GetDispatchersMDN, called
                // once per joined pair) are filtered out, and duplicate names are removed with
                // Distinct. For example, an MDN listed in two groups yields one name.
                dispatchersOnCall = (particpntList.Join(m_OdbcDataTableGroupsMemberInfo.AsEnumerable(),
                                                        mdn => (object)mdn,
                                                        dataRow => dataRow["GroupMemberURI"],
                                                        (mdn, dataRow) => new { name = dataRow["GroupMemberDisplayName"].ToString(), selMdn = mdn.ToString() })                                                 
                                                 .Where( mdnInfo=> mdnInfo.selMdn != m_intfModuleLoader.GetUIInterface().GetDispatchersMDN())
                                                 .Select(mdninfo => mdninfo.name)).Distinct().ToList();
            }
            return dispatchersOnCall;
        }

        /// <summary>
        /// Sets CallAlertExpiryTime from the server configuration and falls back to 15 on any
        /// failure. A missing key gives an empty string, which Convert.ToInt32 rejects with
        /// FormatException; a value of 0 or less is rejected by the explicit check. For example,
        /// "30" gives 30, while "0", "-5" or an absent key give 15.
        /// </summary>
        private void PopulateBlinkExpiryTime()
        {
            try
            {
                CallAlertExpiryTime =  Convert.ToInt32(GetConfigValue(BlinkExpiryTime, SharedProperties.ServerConfiguraion));

                // Throwing here sends non-positive values into the same catch block that logs the
                // problem and applies the default of 15.
                if (CallAlertExpiryTime <= 0) throw new ArgumentException ("blink_expiry_time_in_minutes value should be non negative and greater than 0.Setting value as 15. Current value: " + CallAlertExpiryTime.ToString());
                
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, exp.ToString());
                CallAlertExpiryTime = 15;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when the key is empty, the configuration is null or
        /// the key is absent from AppSettings. Otherwise it returns the stored value unchanged.
        /// </summary>
        private string GetConfigValue(string key, Configuration configuration)
        {
            string value = string.Empty;
            if (!string.IsNullOrEmpty(key) && configuration != null && configuration.AppSettings.Settings[key] != null)
            {
                value = configuration.AppSettings.Settings[key].Value;
            }
            return value;
        }

        /// <summary>
        /// Creates two queue sender wrappers, one for the logging queue and one for the DB manager
        /// queue. InitializeDBLayer does not call this, so it has to be invoked on its own before
        /// those wrappers are used.
        /// </summary>
        public void ZMQInitialize()
        {
            _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.logging), false);
            _dbSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeDBManager), false);
        }

        #region public functions
        /// <summary>
        /// Needs InitializeDBLayer to have run, because it starts m_DBLayerBackGroundWorker and
        /// calls m_intfModuleLoader. It always returns 0; failures are only displayed, not logged
        /// or returned. A second call would make RunWorkerAsync throw if the worker is still busy,
        /// which skips the audit details and the image map.
        /// </summary>
        public int StartProcessing(ResourceManager tResourceManger)
        {
            try
            {
                // The resource manager is stored first because every image lookup below, and
                // GetIMageFromResource later, reads it.
                m_tResourceManager = tResourceManger;
                // Unlike GetIMageFromResource, these direct lookups have no placeholder, so a
                // missing resource name leaves the field null.
                m_imgAlertStatusUnattendedImage = (Image)m_tResourceManager.GetObject("Unattended");
                m_imgAlertTypeIPA = (Image)m_tResourceManager.GetObject("IPA");
                m_ImgOneToOneMissCall = (Image)m_tResourceManager.GetObject("CallAlert");   
                m_ImgAdhocMissCall = (Image)m_tResourceManager.GetObject("AdhocGroupMissedCallIcon");
                m_ImgGroupMisscall = (Image)m_tResourceManager.GetObject("GroupMissedCallIcon");
                m_ImgBroadcastGroupMisscall = (Image)m_tResourceManager.GetObject("imgBroadcastGroupMissedCallIcon");
                m_imgDirectionIncoming = (Image)m_tResourceManager.GetObject("Incoming");
                m_imgDirectionOutgoing = (Image)m_tResourceManager.GetObject("Outgoing");
                m_imgAlertStatusParkedImage = (Image)m_tResourceManager.GetObject("parked");
                m_imgAlertStatusattendedImage = (Image)m_tResourceManager.GetObject("attended");
                m_imgAlertStatusExpiringImage = (Image)m_tResourceManager.GetObject("Expiring");
                m_imgAlertStatusExpiredImage = (Image)m_tResourceManager.GetObject("Expired");
                m_imgOneToOneCall = (Image)m_tResourceManager.GetObject("onetoonecall");
                // The same "onetoonecall" resource is loaded into two separate fields.
                _callNotificationOneToOneCallImg = (Image)m_tResourceManager.GetObject("onetoonecall");
                m_imgAdhocCall = (Image)m_tResourceManager.GetObject("AdhocCall");
                m_imgGroupCall = (Image)m_tResourceManager.GetObject("GroupCall");
                _imgBroadcastCall = (Image)m_tResourceManager.GetObject("imgBroadcastCall");
                m_ImgPresenceOnline = (Image)m_tResourceManager.GetObject("Online");
                m_ImgPresenceDND = (Image)m_tResourceManager.GetObject("DnD");
                m_imgGPSAvailable = (Image)m_tResourceManager.GetObject("GPSAvail");
                m_imgCellInfoAvailable = (Image)m_tResourceManager.GetObject("CellinfoAvail");
                m_imgGPSUnAvailable = (Image)m_tResourceManager.GetObject("GPSNotAvail");
                _imgOldGps = (Image)m_tResourceManager.GetObject("GPSExpired");   // Expired
                m_ImgPresenceOffline = (Image)m_tResourceManager.GetObject("Offline");
                m_imgAuditTypeLocalEvent = (Image)m_tResourceManager.GetObject("imgAuditFilterLocalEvents");
                m_imgAuditTypeServerEvent = (Image)m_tResourceManager.GetObject("imgAuditFilterServerEvents");
                m_imgAuditTypeNetworkEvent = (Image)m_tResourceManager.GetObject("imgAuditFilterNetworkEvents");

                // These Prepare steps run before RunWorkerAsync, so the tables they set up exist
                // by the time the background work starts.
                PrepareContactHandling();
                PrepareIPADBHandling();
                PrepareCallNotifications();
                PrepareGroupMonitoredList();
                PopulateCallNotificationImages();
                PrepareCallInfo();
                PrepareCallRecordings();
                PrepapreRecordingDetailsReader();

                m_DBLayerBackGroundWorker.RunWorkerAsync();

                // The audit details are read from the module loader only after the worker has been
                // started.
                Audit_Details = m_intfModuleLoader.GetAuditDetails();
                // The presence image map is built last. It depends on m_tResourceManager, which
                // was assigned at the top of this method.
                PrepareImageForClientType_Presence();
            }
            catch (Exception exp)
            {
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.ModeLess);
            }
            return 0;
        }

        #endregion //public functions

        #region private functions
        /// <summary>
        /// Builds a parameterized SELECT on DispatcherInfo filtered by HardwareID and tries each
        /// local MAC address in turn. It stops at the first address that returns rows, so the table
        /// holds rows for one address at most. When no address matches, the table stays empty and
        /// QueryDispatcherID falls back to a one-time database query.
        /// </summary>
        private void PrepareDispatcherInfo()
        {
            m_OdbcDataAdapterDispatcherInfo = new NpgsqlDataAdapter();

            m_OdbcConnectionDispatcherInfo = new NpgsqlConnection(m_strConnectionString);

            m_dtDispatcherInfo = new DataTable("DispatcherInfo");

            m_OdbcDataAdapterDispatcherInfo.SelectCommand = new NpgsqlCommand("SELECT \"DispatcherID\", \"DispatcherMDN\", \"DispatcherDisplayName\", \"LastMapCenterLat\", \"LastMapCenteLong\", \"LastMapZoom\", \"DispatcherVersion\", \"PresenceStatus\", \"HardwareID\" from \"DispatcherInfo\" where \"HardwareID\"=@HardwareID;", m_OdbcConnectionDispatcherInfo);
            m_OdbcDataAdapterDispatcherInfo.SelectCommand.Parameters.Add("@HardwareID", NpgsqlDbType.Varchar);
            // FetchMACID must refill m_arrayMACAddress before the loop, because the loop and later
            // calls use its order.
            FetchMACID();

            foreach (string MACInfo in m_arrayMACAddress)
            {
                m_OdbcDataAdapterDispatcherInfo.SelectCommand.Parameters["@HardwareID"].Value = MACInfo;

                // Fill opens and closes the closed connection on its own and appends rows to
                // m_dtDispatcherInfo.
                m_OdbcDataAdapterDispatcherInfo.Fill(m_dtDispatcherInfo);
                if (m_dtDispatcherInfo.Rows.Count > 0)
                {
                    postLoggertNotification(eLogMesssageType.DEBUG, "MAC ADDRESS ACTIVE: " + MACInfo);
                    break;
                }
            }
            // The primary key is set after filling; setting it throws if the loaded rows contain
            // duplicate DispatcherID values.
            m_dtDispatcherInfo.PrimaryKey = new DataColumn[1] { m_dtDispatcherInfo.Columns["DispatcherID"] };
        }

        /// <summary>
        /// Returns this machine's dispatcher id. If the lookup gives a value below 1, the method
        /// inserts a new DispatcherInfo row carrying the dispatcher version and the first MAC
        /// address, then looks the id up again. With no Ethernet or Wi-Fi adapter,
        /// m_arrayMACAddress[0] throws; the exception is logged and displayed and the method
        /// returns 0.
        /// </summary>
        public int GetDispatcherID()
        {
            int retVal = 0;
            try
            {
                retVal = QueryDispatcherID();
                if (retVal < 1)
                {
                    string strQuery = GetOneTimeQuery(QueryID.INSERT_DISPATHCER_IINFO);

                    NpgsqlCommand m_OdbcCommand = GetOneTimeCommand(strQuery);

                    SetParams(m_OdbcCommand, "@DispatcherVersion", DispatcherShared.SharedProperties.DispatcherVersion);
                    SetParams(m_OdbcCommand, "@HardwareID", m_arrayMACAddress[0].ToString());

                    ExecuteOneTimeCommand(m_OdbcCommand, QueryType.INSERT_DB);
                    DestroyOneTimeCommand(m_OdbcCommand);
                    postLoggertNotification(eLogMesssageType.INFO, "CREATING DISPATCHER ID SUCCESSFULL");
                    // m_dtDispatcherInfo is not refilled after the insert. The insert branch is
                    // only reached when that table is empty, so this second lookup goes to the
                    // database by hardware id.
                    retVal = QueryDispatcherID();

                }
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.ModeLess);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the id from the first cached row when m_dtDispatcherInfo has rows. Otherwise it
        /// runs a one-time SELECT using the first MAC address. The caller treats a result below 1
        /// as meaning no dispatcher is registered for this hardware.
        /// </summary>
        private int QueryDispatcherID()
        {
            int retVal = 0;
            if (m_dtDispatcherInfo.Rows.Count > 0)
            {
                DataRow dRow = m_dtDispatcherInfo.Rows[0];
                if (dRow != null)
                {
                    // The direct cast requires DispatcherID to be stored as a 32-bit integer; any
                    // other boxed type throws InvalidCastException.
                    retVal = (int)dRow["DispatcherID"];
                    postLoggertNotification(eLogMesssageType.INFO, "DISPATCHER ID: " + retVal);
                }
            }
            else
            {
                string strQuery = GetOneTimeQuery(QueryID.FETCH_DISPATCHER_ID_FROM_HARDWARE_ID);

                NpgsqlCommand m_OdbcCommand = GetOneTimeCommand(strQuery);
                SetParams(m_OdbcCommand, "@HardwareID", m_arrayMACAddress[0].ToString());

                retVal = Convert.ToInt32(ExecuteOneTimeCommand(m_OdbcCommand, QueryType.SELECT_DB));

                DestroyOneTimeCommand(m_OdbcCommand);
                postLoggertNotification(eLogMesssageType.INFO, "FETCHING DISPATCHER ID SUCCESSFULL");
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first cached row's LastMapCenterLat as text. It returns an empty string when
        /// no row is loaded, and also when the column is DBNull, since DBNull converts to an empty
        /// string.
        /// </summary>
        public string LastMapCenterLat()
        {
            string LastMapCenterLat = "";
            try
            {
                if (m_dtDispatcherInfo.Rows.Count > 0)
                {
                    DataRow dRow = m_dtDispatcherInfo.Rows[0];


                    if (dRow != null)
                    {
                        LastMapCenterLat = dRow["LastMapCenterLat"].ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.ModeLess);
            }
            return LastMapCenterLat;
        }


        /// <summary>
        /// The column name LastMapCenteLong must match the spelling used in the SELECT in
        /// PrepareDispatcherInfo, or the lookup throws and an empty string is returned.
        /// </summary>
        public string LastMapCenterLong()
        {
            string LastMapCenterLong = "";
            try
            {
                if (m_dtDispatcherInfo.Rows.Count > 0)
                {
                    DataRow dRow = m_dtDispatcherInfo.Rows[0];


                    if (dRow != null)
                    {
                        LastMapCenterLong = dRow["LastMapCenteLong"].ToString();

                    }
                }
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.ModeLess);
            }
            return LastMapCenterLong;
        }

        /// <summary>
        /// Same pattern as the latitude and longitude accessors: it reads the first cached row, or
        /// returns an empty string.
        /// </summary>
        public string LastMapZoom()
        {
            string LastMapZoom = "";
            try
            {
                if (m_dtDispatcherInfo.Rows.Count > 0)
                {
                    DataRow dRow = m_dtDispatcherInfo.Rows[0];


                    if (dRow != null)
                    {
                        LastMapZoom = dRow["LastMapZoom"].ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.ModeLess);
            }
            return LastMapZoom;
        }

        /// <summary>
        /// Rebuilds m_arrayMACAddress from every Ethernet and Wi-Fi 802.11 adapter, whether or not
        /// the adapter is up, in the order the system lists them. That order decides which address
        /// PrepareDispatcherInfo tries first and which address index 0 uses for inserts and
        /// lookups. PhysicalAddress.ToString writes the bytes as hex digits with no separators.
        /// </summary>
        private void FetchMACID()
        {
            m_arrayMACAddress.Clear();

            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if ((adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) ||
                    (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                    m_arrayMACAddress.Add(adapter.GetPhysicalAddress().ToString());
            }
        }

        /// <summary>
        /// The argument is compared against the HardwareID column of the loaded rows. A miss
        /// returns 0.
        /// </summary>
        private int FindDispatcherID(string strHardWareID)
        {
            // The comparison is an exact, case-sensitive string match. Field<string> yields null
            // for a DBNull HardwareID, so such a row only matches a null argument.
            DataRow ipRow = m_dtDispatcherInfo.AsEnumerable().FirstOrDefault(row => row.Field<string>("HardwareID") == strHardWareID);
            int retDispatcherID = 0;

            if (ipRow != null)
            {
                retDispatcherID = (int)ipRow["DispatcherID"];
            }

            return retDispatcherID;
        }
        #endregion //private functions
    }
}
