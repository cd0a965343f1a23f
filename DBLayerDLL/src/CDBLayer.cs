using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

using Npgsql;

using ModuleLoader;
using Dispatcher_Queue;
using DispatcherShared;


namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        #region MemberVariables

        /// <summary>
        /// Upper bound on the number of alerts, kept as a compile-time constant.
        /// </summary>
        const int MaxAlerts = 5000;

        // Minimum members in a grp, lower limit can vary from system to system
        const int MinLocalGrpMembers = 1;

        /// <summary>
        /// Column names shared by several tables, so the same literal is not repeated in each query
        /// or row access.
        /// </summary>
        private const string ID = "ID";
        private const string Name = "Name";
        private const string IsMarkAsDeleted = "IsMarkAsDeleted";

        private NpgsqlDataReader _odbcDataReader;
        private NpgsqlCommand _odbcCommand;
        private NpgsqlConnection _odbcConnection;

        private System.Data.DataTable m_tAlertsDataTable = new System.Data.DataTable("Alerts");

        private System.Data.DataTable m_tCallLogsDataTable = new System.Data.DataTable("CallLogs");
        private System.ComponentModel.BackgroundWorker m_DBLayerBackGroundWorker;

        // ODBC connection to the common database
        private NpgsqlConnection m_OdbcCommonDataConnection;
        // ODBC connection to the database holding the current data
        private NpgsqlConnection m_DBConnection = null;
        // ODBC connection to the database holding the audit logs
        private NpgsqlConnection m_DBAuditConnection = null;
        private NpgsqlCommand m_DBAuditCommand = null;

        private NpgsqlConnection m_DBPresenceLocationConnection;
        private NpgsqlCommand m_DBPresenceLocationCommand;
        private NpgsqlCommand m_DBUpdateLocationCommand;

        private IModuleLoader m_intfModuleLoader = null;
        /// <summary>
        /// Holds the single instance. The constructor is private, so no other class can create a
        /// second CDBLayer.
        /// </summary>
        private static CDBLayer m_DBLayer;

        private string m_strConnectionString;

        // Adapter for doing SQL queries on table LastLocationInfo in common database
        private NpgsqlDataAdapter m_OdbcDataAdapterLastMapMembers;

        // Datatable to contain the results from doing an SQL query on table
        // LastLocationInfo in common database
        private System.Data.DataTable m_OdbcDataTableLastMapMembers;

        /// <summary>
        /// Contacts are keyed by string. Adding a duplicate key with Add throws, while assigning
        /// through the indexer replaces the existing entry.
        /// </summary>
        private Dictionary<string, ModuleLoader.CContactParams> m_dictAllContacts = new Dictionary<string, ModuleLoader.CContactParams>();

        // Adapter for doing SQL queries on table Contacts in common database
        private NpgsqlDataAdapter m_OdbcDataAdapterContacts;

        // Datatable to contain the results from doing an SQL query
        // on table Contacts in common database
        private System.Data.DataTable m_OdbcDataTableContacts;

        /// <summary>
        /// A non-generic ArrayList, so its items come back as object and must be cast by the
        /// caller.
        /// </summary>
        private System.Collections.ArrayList m_arrayMACAddress = new System.Collections.ArrayList();

        /// <summary>
        /// Maps contact column names to their ordinal positions, so row reads can use an index
        /// instead of a name lookup.
        /// </summary>
        private Dictionary<string, int> _contactsColumnIndex;

        private Dictionary<string, int> _auditActionNameEventId;

        // Adapter for doing SQL queries on table IPA_Map_Group in common database
        private NpgsqlDataAdapter m_OdbcDataAdapterIPA;

        // ODBC Connection to Common database, reserved only for IPA_Map_Group to address the thread locking
        private NpgsqlConnection m_OdbcConnectionIPA;

        // Datatable to contain the results from doing an SQL query
        // on table IPA_Map_Group in common database
        private System.Data.DataTable m_OdbcDataTableIPA;

        // Adapter for doing SQL queries on table IPA_Map_Group in common database
        private NpgsqlDataAdapter m_OdbcDataAdapterAllIPA;

        // Datatable to contain the results from doing an SQL query
        // on table IPA_Map_Group in common database
        private System.Data.DataTable m_OdbcDataTableAllIPA;

        private NpgsqlDataAdapter m_OdbcDataAdapterMonitoredList;
        private NpgsqlConnection m_OdbcConnectionMonitoredList;
        System.Data.DataTable m_dtMonitoredGroups;

        // Adapter for doing SQL queries on table Dispatcher_Info in common database
        private NpgsqlDataAdapter m_OdbcDataAdapterDispatcherInfo;
        private NpgsqlConnection m_OdbcConnectionDispatcherInfo;
        System.Data.DataTable m_dtDispatcherInfo;
        /// <summary>
        /// These DataSets group related tables, such as groups with their members and contacts with
        /// their details, so they can be filled and related together.
        /// </summary>
        private System.Data.DataSet m_GroupInfoDataSet;
        private System.Data.DataTable m_OdbcDataTableGroupsInfo;
        private System.Data.DataTable m_OdbcDataTableGroupsMemberInfo;
        private System.Data.DataSet m_ContactInfoDataSet;
        private System.Data.DataTable m_OdbcDataTableContactsInfo;


        private NpgsqlDataAdapter m_OdbcDataAdapterAdhocGroupsInfo;
        private NpgsqlDataAdapter m_OdbcDataAdapterAdhocGroupMemberInfo;
        private NpgsqlConnection m_OdbcConnectionAdhocGroups;
        private System.Data.DataTable m_DataTableAdhocGroupsInfo;
        private System.Data.DataTable m_DataTableAdhocGroupMemberInfo;
        System.Data.DataSet m_DatasetAdhocGroupsAndMembers = null;
        /// <summary>
        /// Holds an ad hoc group id as a 64-bit value, so it does not overflow the way an int would
        /// for large database identities.
        /// </summary>
        private long m_nAdGroupId;

        private NpgsqlDataAdapter m_OdbcDataAdapterDispSettings;
        private System.Data.DataTable m_DataTableDispSettings;
        private NpgsqlConnection m_OdbcConnectionDispSettings;

        #region Adapters

        private Npgsql.NpgsqlDataAdapter m_OdbcDataAdapterOnDemand;
        private System.Data.DataTable m_OdbcDataTableOnDemand;
        private Npgsql.NpgsqlConnection m_OdbcConnectionOnDemand;

        //Connection For Calls Table
        private Npgsql.NpgsqlDataAdapter m_OdbcDataAdapterCallInfo;
        private NpgsqlConnection m_OdbcConnectionCallInfo;
        private System.Data.DataTable m_OdbcDataTableCallInfo;

        private NpgsqlDataAdapter _odbcDataAdapterMapColor;
        private System.Data.DataTable _odbcDataTableMapColor;
        private NpgsqlConnection _odbcConnectionMapColor;
        private NpgsqlCommand _odbcCommandMapColor;
        private List<MapColorSettings> _mapColorSettingsList;
        /// <summary>
        /// The map colour table name and its key column. Both are read-only after construction.
        /// </summary>
        private readonly string _mapColorTable = "MapColorSettings";
        private readonly string _mapColorColumn = "Id";


        //connetction for existing calls to database
        private NpgsqlConnection m_OdbcRecordingConnection;

        //Adapter on Demand
        private NpgsqlDataAdapter m_OdbcDataAdapterCallRecordings;

        //for new flexible Timespan based recordings query
        private NpgsqlDataAdapter m_OdbcDataAdapterDynamicCallRecordings;

        //A common table is used for storing the results of all recording requests.
        private System.Data.DataTable m_OdbcDataTableCallRecordings;

        #endregion Adapters

        #region CallNotification

        private NpgsqlConnection m_OdbcConnectionCallNotification;
        private NpgsqlDataAdapter m_OdbcDataAdapterCallNotification;
        private System.Data.DataTable m_OdbcDataTableCallNotification;
        /// <summary>
        /// This is a settings key name, not a duration. The value it refers to is given in minutes.
        /// </summary>
        const string BlinkExpiryTime = "blink_expiry_time_in_minutes";

        #endregion CallNotification

        #region NotificationIcons

        private Image m_ImgPresenceOnline;
        private Image m_ImgPresenceOffline;
        private Image m_ImgPresenceDND;
        private Image m_imgGPSAvailable;
        private Image m_imgCellInfoAvailable;
        private Image m_imgGPSUnAvailable;
        private Image _imgOldGps;
        private Image m_imgAlertTypeIPA;
        private Image m_ImgOneToOneMissCall;
        private Image m_ImgAdhocMissCall;
        private Image m_ImgGroupMisscall;
        private Image m_ImgBroadcastGroupMisscall;
        private Image m_imgAlertStatusUnattendedImage;
        private Image m_imgAlertStatusParkedImage;
        private Image m_imgAlertStatusattendedImage;
        private Image m_imgAlertStatusExpiringImage;
        private Image m_imgAlertStatusExpiredImage;
        private Image m_imgAuditTypeLocalEvent;
        private Image m_imgAuditTypeServerEvent;
        private Image m_imgAuditTypeNetworkEvent;
        private Image m_imgDirectionIncoming;
        private Image m_imgDirectionOutgoing;
        private Image m_imgOneToOneCall;
        private Image _callNotificationOneToOneCallImg;
        private Image m_imgAdhocCall;
        private Image m_imgGroupCall;
        private Image _imgBroadcastCall;

        #endregion NotificationIcons

        // Resource Manager used for localization
        private ResourceManager m_tResourceManager;

        // Mutexes to ensure thread-safety when shared between threads
        Mutex m_tMutexIPA;
        Mutex m_tMutexCallNotification;
        Mutex m_tMutexContactRetreiver;
        Mutex m_tMutexGroupsDataRetriver;
        /// <summary>
        /// Created together with the three MDN lists below. List&lt;string&gt; is not thread-safe,
        /// so threads that share these lists need a common lock.
        /// </summary>
        private Mutex _mutexUpdatedPresenceLocationMDNList;
        private List<string> _locationUpdatedMDNList;
        private List<string> _presenceUpdatedMDNList;
        private List<string> _gpsStatusUpdatedMDNList;
        Mutex m_tMutexODL;
        private Mutex _auditMutex;

        /// <summary>
        /// Presence icons are looked up by a composite key rather than by presence state alone. Two
        /// entries can therefore share a state but map to different images.
        /// </summary>
        private Dictionary<CDBLayer.CompositeKey, Image> clntTypPresenceImgMap;

        private Dictionary<string, string> m_tDispatcherSettings;

        private int m_nHeartBeatPing = 4;
        private int m_nTotalContacts = 0;

        Dictionary<AuditCommands, AuditDetails> Audit_Details;
        private JavaScriptSerializer m_tJSONSerializer;

        Disp_QueueWrapper _loggerSenderWrapper;
        Disp_QueueWrapper _dbReceiverWrapper;
        Disp_QueueWrapper _dbSenderWrapper;

        #endregion MemberVariables


        // Constructor

        // Note: CDBLayer is a singleton class
        private CDBLayer()
        {
            m_DBConnection = null;
            m_intfModuleLoader = null;
            m_DBLayerBackGroundWorker = null;
            m_DBAuditCommand = null;
            m_DBAuditConnection = null;

            _contactsColumnIndex = new Dictionary<string, int>();
            _auditActionNameEventId = new Dictionary<string, int>();


            // System.Threading.Mutex has thread affinity. It must be released by the same thread
            // that acquired it, and that thread may acquire it again recursively, so every WaitOne
            // needs a matching ReleaseMutex on that thread.
            m_tMutexIPA = new Mutex();

            _auditMutex = new Mutex();
            m_tMutexCallNotification = new Mutex();
            m_tMutexContactRetreiver = new Mutex();
            m_tMutexGroupsDataRetriver = new Mutex();
            _mutexUpdatedPresenceLocationMDNList = new Mutex();
            _locationUpdatedMDNList = new List<string>();
            _presenceUpdatedMDNList = new List<string>();
            _gpsStatusUpdatedMDNList = new List<string>();

            m_nHeartBeatPing = 4;
            m_nTotalContacts = 0;

            // Only the receiver queue wrapper is created during construction. The logger and DB
            // sender wrappers stay null until they are assigned elsewhere.
            _dbReceiverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true,
                      QueueType.DB_DATA_RECEIVER), false);

            // DefaultColorGroupIDs is declared below the constructor, but field initializers run
            // before the constructor body, so the list already exists here. These three IDs are
            // always present once construction finishes.
            DefaultColorGroupIDs.Add(MapColorConstantValue.DefaultGroupsColorID);
            DefaultColorGroupIDs.Add(MapColorConstantValue.DefaultContactsColorID);
            DefaultColorGroupIDs.Add(MapColorConstantValue.DefaultCommonMemberColorID);

            m_tMutexODL = new Mutex();

            // dtActiveCallList is created here rather than in its declaration. Any code reading it
            // before construction completes would see null.
            dtActiveCallList = new DataTable("ActiveCallList");
        }

        private List<string> DefaultColorGroupIDs = new List<string>();

        private List<TgscList> _allTGScLists = new List<TgscList>();

        private List<BroadcastGroup> _allBroadcastGroups = new List<BroadcastGroup>();
        private Mutex broadcastLock = new Mutex();

        /// <summary>
        /// Starting value for the call alert expiry. It holds until something assigns a different
        /// value.
        /// </summary>
        private int CallAlertExpiryTime = 15;
        private bool isDispatcherInfoPopulated;

        private DataTable AuditTable = new DataTable();
        private int DispatcherID;
        private DataTable dtActiveCallList;
    }
}
