/*
 * Runs PostgreSQL queries for reports and turns each result into lists of display objects with
 * localized labels and local times. The reports cover contacts, one contact's location track,
 * audit entries, alerts, calls and location rows. The constructor prepares one connection and one
 * command, and every query method reuses them: it clears the command's parameters, sets the query
 * text, opens the connection, reads, and closes the connection in its finally block. SetLiterals
 * must run before any method that maps rows, because the label fields and the resource manager it
 * fills are read while rows are converted. Because the connection, command and reader are instance
 * fields, calls on one instance must run one at a time.
 */
using System.Collections.Generic;
using Npgsql;
using System.Globalization;
using NpgsqlTypes;
using System.Resources;
using DispatcherShared;
using ReportsCommonInterfaceInfrastructure;
using System;

namespace ReportEngine
{
    /// <summary>
    /// This class holds all the definations and variables needed for report generation
    /// </summary>

    public class Reports
    {
        private const string Param_Alert_From = "@FromTime";
        private const string Param_Alert_To = "@ToTime";
        private const string Param_Alert_Name = "@PeerName";
        private const string Param_Alert_Mdn = "@PeerMDN";

        private const string Param_Call_From = "@FromTime";
        private const string Param_Call_To = "@ToTime";
        private const string Param_Call_Name = "@PeerName";
        private const string Param_Call_Mdn = "@PeerMDN";

        private const string Param_Location_From = "@FromTime";
        private const string Param_Location_To = "@ToTime";
        private const string Param_Location_Name = "@ContactName";
        private const string Param_Location_Mdn = "@ContactMDN";

        private const string Param_Audit_From = "@FromTime";
        private const string Param_Audit_To = "@ToTime";

        private string _strConnectionString = null;
        /// <summary>
        /// Shared by every query method. Each method opens the connection just before executing and
        /// closes it in its finally block, so between calls it is closed.
        /// </summary>
        private NpgsqlConnection _odbcConnection = null;
        private NpgsqlCommand _odbcCommand = null;
        /// <summary>
        /// Overwritten by each reading query and set back to null in that query's finally block, so
        /// no reader reference outlives a call.
        /// </summary>
        private NpgsqlDataReader _odbcDataReader = null;

        /// <summary>
        /// Label texts filled by SetLiterals and copied onto result objects while rows are mapped.
        /// Until SetLiterals has run they are null, and mapped items would carry null labels.
        /// </summary>
        private string _alertTypeIpaAlert;
        private string _oneToOneMissedCallAlert;
        private string _prearrangedGroupMissedCallAlert;
        private string _adhocGroupMissedCallAlert;
        private string _broadcastGroupMissedCallAlert;
        private string _incomingAlert;
        private string _outgoingAlert;

        private string _alertActionStatusAttended;
        private string _alertActionStatusCompleted;        
        private string _alertActionStatusParked;
        private string _alertActionStatusUnattended;

        private string _callTypeAdhocCall;
        private string _callTypeOneToOneCall;
        private string _callTypePrearrangedCall;

        private string _callDirectionIncoming;
        private string _callDirectionOutgoing;

        private string _locationPresenceStatusOffline;
        private string _locationPresenceStatusAvailable;
        private string _locationPresenceStatusDnd;
        private string _locationPresenceStatusInvalid;

        /// <summary>
        /// Kept by SetLiterals and read again in GetLocationInformation for the location type
        /// labels. Calling that method before SetLiterals makes the GetString call on a null
        /// reference throw.
        /// </summary>
        private ResourceManager _resourceManager = null;

        private string _deletedUser;
        /// <summary> 
        /// Default constructor.
        /// </summary>
        public Reports()
        {
            _strConnectionString = SharedProperties.PGConnectionString;
            _odbcConnection = new NpgsqlConnection(_strConnectionString);
            _odbcCommand = new NpgsqlCommand();
            // One command bound to the connection serves every query. That is why each query
            // clears Parameters before adding its own; otherwise values from the previous call
            // would remain.
            _odbcCommand.Connection = _odbcConnection;
        }

        /// <summary>
        /// Function to Set initial literals
        /// </summary>
        /// <param name="resourceManager"></param>
        public void SetLiterals(ResourceManager resourceManager)
        {
            // Each label is looked up once, under the current UI culture at the time of the call.
            // A later culture change shows only after SetLiterals is called again.
            _resourceManager = resourceManager;

            _alertTypeIpaAlert = _resourceManager.GetString("txtGenericAlertTypeIpaAlert");
            _oneToOneMissedCallAlert = _resourceManager.GetString("txtGenericAlertTypeOneToOneMissedCallAlert");
            _prearrangedGroupMissedCallAlert = _resourceManager.GetString("txtGenericAlertTypeGroupMissedCallAlert");
            _adhocGroupMissedCallAlert = _resourceManager.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert");
            _broadcastGroupMissedCallAlert = _resourceManager.GetString("txtGenericAlertTypeBroadcastGroupMissedCallAlert");
            // Alert directions here and call directions below read the same two resource keys, so
            // both reports show identical Incoming and Outgoing text.
            _incomingAlert = _resourceManager.GetString("txtGenericDirectionIncoming");
            _outgoingAlert = _resourceManager.GetString("txtGenericDirectionOutgoing");

            _alertActionStatusAttended = _resourceManager.GetString("txtGenericAlertActionStatusAttended");
            _alertActionStatusCompleted = _resourceManager.GetString("txtGenericAlertActionStatusCompleted");
            _alertActionStatusParked = _resourceManager.GetString("txtGenericAlertActionStatusParked");
            _alertActionStatusUnattended = _resourceManager.GetString("txtGenericAlertActionStatusUnattended");

            _callTypeAdhocCall = _resourceManager.GetString("txtGenericCallTypeAdhocCall");
            _callTypeOneToOneCall = _resourceManager.GetString("txtGenericCallTypeOneToOneCall");
            _callTypePrearrangedCall = _resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");

            _callDirectionIncoming = _resourceManager.GetString("txtGenericDirectionIncoming");
            _callDirectionOutgoing = _resourceManager.GetString("txtGenericDirectionOutgoing");

            _locationPresenceStatusOffline = _resourceManager.GetString("txtGenericPresenceStatusOffline");
            _locationPresenceStatusAvailable = _resourceManager.GetString("txtGenericPresenceStatusOnline");
            _locationPresenceStatusDnd = _resourceManager.GetString("txtGenericPresenceStatusDND");
            // INVALID presence reads the offline key, so rows stored as INVALID display the same
            // text as OFFLINE rows.
            _locationPresenceStatusInvalid = _resourceManager.GetString("txtGenericPresenceStatusOffline");
        }

        /// <summary>
        /// Function to get Contact Information
        /// </summary>
        /// <returns></returns>
        public List<ContactNames> GetContactInformation()
        {
            // Returns one entry per distinct MDN and display-name pair found through LocationData,
            // in a new list on each call.
            List<ContactNames> contactNameCollection;
            ContactNames contactName;
            try
            {                
                contactNameCollection = new List<ContactNames>();

                using (_odbcDataReader)
                {
                    // DISTINCT applies to the whole selected pair; the parentheses around
                    // ContactMDN do not limit it, so an MDN joined to two display names yields two
                    // entries. The LEFT OUTER JOIN keeps MDNs that have no ContactTable row, with
                    // a null DisplayName. In this ascending order PostgreSQL places those nulls
                    // after named contacts.
                    _odbcCommand.CommandText = "SELECT DISTINCT " +
                        "(\"LocationData\".\"ContactMDN\"), \"ContactTable\".\"DisplayName\" " +
                        "FROM \"LocationData\" " +
                        "LEFT OUTER JOIN " +
                        " \"ContactTable\" ON \"LocationData\".\"ContactMDN\" = \"ContactTable\".\"ContactMDN\" " +
                        "ORDER BY \"ContactTable\".\"DisplayName\"";
                    // This query takes no parameters, but clearing removes any left on the shared
                    // command by the previous call.
                    _odbcCommand.Parameters.Clear();
                    _odbcConnection.Open();
                    _odbcDataReader = _odbcCommand.ExecuteReader();

                    while (_odbcDataReader.Read())
                    {
                        contactName = new ContactNames();
                        contactName.Name = _odbcDataReader["DisplayName"].ToString();
                        contactName.MDN = _odbcDataReader["ContactMDN"].ToString();
                        // A NULL DisplayName reads as DBNull, whose text is empty, so such
                        // contacts are listed under their MDN. For example, an unmatched MDN
                        // "12345" gets Name "12345".
                        if (string.IsNullOrEmpty(contactName.Name))
                        {
                            contactName.Name = contactName.MDN;
                        }
                        contactNameCollection.Add(contactName);
                    }
                }
                return contactNameCollection;
            }
            catch
            {
                // The exception is rethrown unchanged with its original stack, after the finally
                // block has closed the connection.
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, so the shared connection is always closed
                // before the next call opens it again.
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                    _odbcConnection.Close();
                _odbcDataReader = null;
            }
        }

        /// <summary>
        /// Function to get Location Information
        /// </summary>
        /// <param name="trackParams"></param>
        /// <returns></returns>
        public TrackContact GetLocationInformation(TrackParams trackParams)
        {
            // Builds one contact's track: optional time bounds, then one Coordinates entry per row
            // that has a position.
            string whereClause;
            string sortOrderClause;
            TrackContact trackContact;
            Coordinates coordinates;
            int locationType;

            try
            {
                // Each filter piece starts with AND so it can follow the MDN condition directly.
                // The sort is fixed to oldest first, so the coordinate list follows the track in
                // time.
                whereClause = "";
                sortOrderClause = " ORDER BY \"LocTimeStamp\" ASC";

                // Setting Start Date time parameter filter
                if (trackParams.StartDate != null)
                {
                    // Bounds are written as text literals in "yyyy-MM-dd HH:mm:ss" form and
                    // compared inclusively. Fractions of a second are dropped, so an end time of
                    // 14:07:09.750 becomes '... 14:07:09'.
                    whereClause += "AND \"LocTimeStamp\" >= '" + trackParams.StartDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                }

                // Setting End Date time parameter filter
                if (trackParams.EndDate != null)
                {
                    whereClause += "AND \"LocTimeStamp\" <= '" + trackParams.EndDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                }

                // MDN and Name are echoed from the request as given; they are not read from the
                // database.
                trackContact = new TrackContact();
                trackContact.MDN = trackParams.MDN;
                trackContact.Name = trackParams.Name;
                trackContact.ContactCoorinates = new List<Coordinates>();

                using (_odbcDataReader)
                {
                    _odbcCommand.CommandText = "SELECT \"LATITUDE\", \"LONGITUDE\", \"PresenceStatus\", " +
                                                "\"LocTimeStamp\", \"MCC\" " +
                                                "FROM \"LocationData\" " +
                                                "WHERE \"ContactMDN\" = " + Param_Location_Mdn + " " + whereClause + sortOrderClause;

                    _odbcCommand.Parameters.Clear();
                    // The MDN is bound as a parameter for an exact match. A null MDN becomes the
                    // empty string, which matches only rows whose ContactMDN is empty.
                    _odbcCommand.Parameters.Add(Param_Location_Mdn, NpgsqlDbType.Varchar).Value = trackParams.MDN ?? string.Empty;
                    _odbcConnection.Open();
                    _odbcDataReader = _odbcCommand.ExecuteReader();

                    while (_odbcDataReader.Read())
                    {
                        coordinates = new Coordinates();
                        coordinates.Latitude = _odbcDataReader["LATITUDE"].ToString();
                        coordinates.Longitude = _odbcDataReader["LONGITUDE"].ToString();
                        // MCC is unboxed straight to int, so the column must be an integer type. A
                        // NULL there throws InvalidCastException and aborts the whole call.
                        locationType = (int)_odbcDataReader["MCC"];
                        // The stored time is converted by GetLocalTime and then kept as text in
                        // the current culture's default date format.
                        coordinates.TimeStamp = this.GetLocalTime((DateTime)_odbcDataReader["LocTimeStamp"]).ToString();
                        coordinates.PresenceStatus = _odbcDataReader["PresenceStatus"].ToString();

                        // Rows with no latitude or longitude are skipped; a NULL reads as empty
                        // text. The remaining rows are added in query order.
                        if (!string.IsNullOrEmpty(coordinates.Latitude) &&
                            !string.IsNullOrEmpty(coordinates.Longitude) &&
                            !string.IsNullOrEmpty(coordinates.TimeStamp))
                        {
                            if (string.IsNullOrEmpty(coordinates.PresenceStatus))
                            {
                                coordinates.PresenceStatus = "";
                            }
                            trackContact.ContactCoorinates.Add(coordinates);
                        }
                        // The label is set after the Add, but the list holds the same object, so
                        // added points still receive it. MCC 0 is labelled GPS, and any other
                        // value, such as 1, is labelled cell info.
                        if (locationType == 0)
                        {
                            coordinates.LocationType = _resourceManager.GetString("txtGenericLocationTypeGPS");
                        }
                        else
                        {
                            coordinates.LocationType = _resourceManager.GetString("txtGenericLocationTypeCellInfo");
                        }
                    }
                }
                return trackContact;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                    _odbcConnection.Close();
                _odbcDataReader = null;
            }
        }

        /// <summary>
        /// Function to find and fetch Audit logs
        /// </summary>
        /// <param name="reportDefination"></param>
        /// <returns></returns>
        public List<Audit> FindAuditData(ReportDefination reportDefination, int offset, string limit)
        {
            // Returns one page of audit entries together with their action names. The offset and
            // limit apply after filtering and sorting.
            List<Audit> audits;
            string whereClause;
            string sortOrderClause;

            try
            {
                // Both clauses stay empty unless IsDynamic is set. A static definition then gets a
                // page of all audit rows in no defined order.
                whereClause = "";
                sortOrderClause = "";

                if (reportDefination.IsDynamic)
                {
                    // Setting Sort Column Name and Order By Clause       
                    if (!string.IsNullOrEmpty(reportDefination.SortColumn))
                    {
                        // The column is wrapped as a quoted identifier with inner quotes doubled,
                        // so My"Col becomes "My""Col" and names exactly one column. A name that
                        // matches no column makes the query fail.
                        sortOrderClause += " ORDER BY \"" + reportDefination.SortColumn.Replace("\"", "\"\"") + "\"";
                    }
                    else
                    {
                        sortOrderClause += " ORDER BY \"Timestamp\"";
                    }
                    if (!string.IsNullOrEmpty(reportDefination.SortOrder))
                    {
                        // GetSortOrder reduces any text to ASC or DESC. With no sort order given,
                        // the newest-first DESC default applies.
                        sortOrderClause += " " + GetSortOrder(reportDefination.SortOrder);
                    }
                    else
                    {
                        sortOrderClause += " DESC";
                    }

                    // Setting Start Date time parameter filter
                    if (reportDefination.FromDate != null)
                    {
                        whereClause += " AND \"Timestamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // Setting End Date time parameter filter
                    if (reportDefination.ToDate != null)
                    {
                        whereClause += " AND \"Timestamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // Setting Action Name parameter filter
                    if (!string.IsNullOrEmpty(reportDefination.ActionName))
                    {
                        // Only the placeholder goes into the text here. The value is bound below
                        // under the same test, and the two tests must stay in step so the
                        // placeholder always has a value.
                        whereClause += " AND \"ActionName\" = @ActionName";
                    }                    
                }

                audits = new List<Audit>();
                using (_odbcDataReader)
                {
                    // The comma join with the EventID equality keeps only audit rows whose EventID
                    // has an Actions entry. LIMIT comes from GetLimit and OFFSET from the caller,
                    // so page 3 at 20 rows per page is limit "20" with offset 40.
                    _odbcCommand.CommandText = "SELECT \"ActionName\", \"Message\",\"Timestamp\",\"DispatcherUserName\" " +
                        "FROM \"AUDIT\", \"Actions\" " +
                        "WHERE \"AUDIT\".\"EventID\"= \"Actions\".\"EventID\" " +
                        whereClause + sortOrderClause +
                        " LIMIT " + GetLimit(limit) +
                        " OFFSET " + offset + ";";
                    _odbcCommand.Parameters.Clear();
                    if (reportDefination.IsDynamic && !string.IsNullOrEmpty(reportDefination.ActionName))
                    {
                        _odbcCommand.Parameters.Add("@ActionName", NpgsqlDbType.Varchar).Value = reportDefination.ActionName.ToString();
                    }
                    _odbcConnection.Open();
                    _odbcDataReader = _odbcCommand.ExecuteReader();

                    // The reader is read to the end here while the connection is open; the finally
                    // block then closes the connection.
                    audits = GetAuditBusinessObject(_odbcDataReader);
                }
                return audits;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                    _odbcConnection.Close();
                _odbcDataReader = null;
            }
        }

        //This function format the alert details so that it can be displayed
        public List<Alert> FindAlertsData(ReportDefination reportDefination, int offset, string limit)
        {
            // Alert page query; it follows the same build, bind, read and close steps as
            // FindAuditData, but with name and MDN patterns.
            List<Alert> alerts;
            string whereClause;
            string sortOrderClause;
            string peerName;
            string peerMDN;
            try
            {
                whereClause = "";
                sortOrderClause = "";
                peerName = "";
                peerMDN = "";
                // Name and MDN filters default to empty, which later becomes the pattern "%%".
                // Non-dynamic requests therefore list every alert whose PeerName and PeerMDN are
                // not NULL, because ILIKE against NULL is never true.
                if (reportDefination.IsDynamic)
                {
                    // Setting Sort Column Name and Order By Clause       
                    if (!string.IsNullOrEmpty(reportDefination.SortColumn))
                    {
                        sortOrderClause += " ORDER BY \"" + reportDefination.SortColumn.Replace("\"", "\"\"") + "\"";
                    }
                    else
                    {
                        sortOrderClause += " ORDER BY \"AlertTimeStamp\"";
                    }
                    // Unlike the other Find methods this tests only for null. An empty sort order
                    // still ends as DESC, because GetSortOrder returns DESC for anything but ASC.
                    if (reportDefination.SortOrder != null)
                    {
                        sortOrderClause += " " + GetSortOrder(reportDefination.SortOrder);
                    }
                    else
                    {
                        sortOrderClause += " DESC";
                    }

                    // Setting Start Date time parameter filter
                    if (reportDefination.FromDate != null)
                    {
                        whereClause += " AND \"AlertTimeStamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // Setting End Date time parameter filter
                    if (reportDefination.ToDate != null)
                    {
                        whereClause += " AND \"AlertTimeStamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // Setting Report Event Types
                    if ((int)reportDefination.AlertType != -1)
                    {
                        // An AlertType of -1 means no type filter. Any other value is compared as
                        // its integer, so the AlertTypes numbering must match the stored AlertType
                        // codes.
                        whereClause += " AND \"AlertType\" = " + (int)reportDefination.AlertType;
                    }

                    // Setting Alert Direction parameter filter
                    if (reportDefination.Direction != Direction.All)
                    {
                        if (reportDefination.Direction == Direction.Incoming)
                        {
                            // Concatenating a bool writes True or False, which PostgreSQL reads as
                            // boolean literals. Direction.All adds no condition at all.
                            whereClause += " AND \"IsIncoming\" = " + true;
                        }
                        else if (reportDefination.Direction == Direction.Outgoing)
                        {
                            whereClause += " AND \"IsIncoming\" = " + false;
                        }
                    }
                    
                    // Setting Alert Action Status parameter filter
                    if ((int)reportDefination.ActionStatus != -1)
                    {
                        // An ActionStatus of -1 means any status; other values are compared by
                        // their integer code.
                        whereClause += " AND \"ActionStatus\" = " + (int)reportDefination.ActionStatus;
                    }


                    peerName = string.IsNullOrEmpty(reportDefination.Name) ? string.Empty : reportDefination.Name;
                    peerMDN = string.IsNullOrEmpty(reportDefination.MDN) ? string.Empty : reportDefination.MDN;
                }

                alerts = new List<Alert>();

                using (_odbcDataReader)
                {
                    // PeerName and PeerMDN are matched case-insensitively anywhere in the stored
                    // value. For example, Name "smi" becomes "%smi%" and matches "Smith".
                    _odbcCommand.CommandText = "SELECT \"AlertType\", \"IsIncoming\", \"PeerMDN\", \"PeerName\"," +
                        "\"ActionStatus\", \"AlertTimeStamp\" FROM \"Alerts\" " +
                        "WHERE \"PeerName\" ILIKE @PeerName AND \"PeerMDN\" ILIKE @PeerMDN "
                        + whereClause + sortOrderClause +
                        " LIMIT " + GetLimit(limit) +
                        " OFFSET " + offset + ";";

                    _odbcCommand.Parameters.Clear();
                    // Percent signs or underscores in the filter text are passed through as they
                    // are, so they act as ILIKE wildcards.
                    _odbcCommand.Parameters.Add("@PeerName", NpgsqlDbType.Varchar).Value = string.Format("%{0}%", peerName);
                    _odbcCommand.Parameters.Add("@PeerMDN", NpgsqlDbType.Varchar).Value = string.Format("%{0}%", peerMDN);
                    _odbcConnection.Open();
                    _odbcDataReader = _odbcCommand.ExecuteReader();

                    alerts = GetAlertsBusinessObject(_odbcDataReader);
                }
                return alerts;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                    _odbcConnection.Close();
                _odbcDataReader = null;
            }
        }

        /// <summary>
        ///This function formats the call detials so that it can be displayed
        /// </summary>
        /// <param name="reportDefination"></param>
        /// <returns></returns>
        public List<ReportEngine.Call> FindCallsData(ReportDefination reportDefination, int offset, string limit)
        {
            // Mirrors FindAlertsData against CallLogs, with a call type filter in place of the
            // action status filter.
            List<Call> calls;
            string whereClause;
            string sortOrderClause;
            string peerName;
            string peerMDN;

            try
            {
                whereClause = "";
                sortOrderClause = "";
                peerName = "";
                peerMDN = "";

                if (reportDefination.IsDynamic)
                {
                    // Setting Sort Column Name and Order By Clause       
                    if (!string.IsNullOrEmpty(reportDefination.SortColumn))
                    {
                        sortOrderClause += " ORDER BY \"" + reportDefination.SortColumn.Replace("\"", "\"\"") + "\"";
                    }
                    else
                    {
                        sortOrderClause += " ORDER BY \"CallTimeStamp\"";
                    }
                    if (!string.IsNullOrEmpty(reportDefination.SortOrder))
                    {
                        sortOrderClause += " " + GetSortOrder(reportDefination.SortOrder);
                    }
                    else
                    {
                        sortOrderClause += " DESC";
                    }

                    // Setting Start Date time parameter filter
                    if (reportDefination.FromDate != null)
                    {
                        whereClause += " AND \"CallTimeStamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // Setting End Date time parameter filter
                    if (reportDefination.ToDate != null)
                    {
                        whereClause += " AND \"CallTimeStamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // Setting Report Event Types
                    if ((int)reportDefination.CallType != -1)
                    {
                        // A CallType of -1 means all call types; other values are compared by
                        // their integer code.
                        whereClause += " AND \"CallType\" = " + (int)reportDefination.CallType;
                    }

                    // Setting Call Direction parameter filter
                    if (reportDefination.Direction != Direction.All)
                    {
                        if (reportDefination.Direction == Direction.Incoming)
                        {
                            whereClause += " AND \"IsIncoming\" = " + true;
                        }
                        else if (reportDefination.Direction == Direction.Outgoing)
                        {
                            whereClause += " AND \"IsIncoming\" = " + false;
                        }
                    }

                    peerName = string.IsNullOrEmpty(reportDefination.Name) ? string.Empty : reportDefination.Name;
                    peerMDN = string.IsNullOrEmpty(reportDefination.MDN) ? string.Empty : reportDefination.MDN;
                }
                calls = new List<Call>();

                using (_odbcDataReader)
                {
                    _odbcCommand.CommandText = "SELECT \"PeerName\", \"PeerMDN\", \"CallDuration\", " +
                        "\"CallType\",\"IsIncoming\", \"CallTimeStamp\", \"CallIndex\", \"DeliveryReport\" FROM \"CallLogs\" " +
                        "WHERE \"PeerName\" ILIKE @PeerName AND \"PeerMDN\" ILIKE @PeerMDN "
                        + whereClause + sortOrderClause +
                        " LIMIT " + GetLimit(limit) +
                        " OFFSET " + offset + " ;";

                    _odbcCommand.Parameters.Clear();
                    // Builds the same contains-pattern as the alert query, here by concatenation;
                    // an empty filter gives "%%".
                    _odbcCommand.Parameters.Add("@PeerName", NpgsqlDbType.Varchar).Value = "%" + peerName + "%";
                    _odbcCommand.Parameters.Add("@PeerMDN", NpgsqlDbType.Varchar).Value = "%" + peerMDN + "%";
                    _odbcConnection.Open();
                    _odbcDataReader = _odbcCommand.ExecuteReader();

                    calls = GetCallsBusinessObject(_odbcDataReader);
                }
                return calls;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                    _odbcConnection.Close();
                _odbcDataReader = null;
            }
        }

        /// <summary>
        /// This Functions returns total number of rows in a give table based on a from and to data.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="reportDefination"></param>
        /// <returns></returns>
        public int GetRowCount(string tableName, ReportDefination reportDefination)
        {
            // Counts only by the FromDate to ToDate range of the chosen table. The name, MDN,
            // type, direction and status filters that the Find methods apply are not used here.
            int RowCount = 0;

            try
            {
                string strQuery = string.Empty;
                // Both dates are read through .Value, so a null FromDate or ToDate throws
                // InvalidOperationException. Only the four names below build a query; any other
                // name leaves the text empty.
                switch (tableName)
                {
                    case "Alerts":
                        strQuery = "SELECT Count(*) FROM \"" + tableName + "\" " +
                                        "Where \"AlertTimeStamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                        "'  AND \"AlertTimeStamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                        "'";
                        break;
                    case "CallLogs":
                        strQuery = "SELECT Count(*) FROM \"" + tableName + "\" " +
                                       "Where \"CallTimeStamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                       "'  AND \"CallTimeStamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                       "'";
                        break;
                    case "AUDIT":
                        strQuery = "SELECT Count(*) FROM \"" + tableName + "\" " +
                                   "Where \"Timestamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                   "'  AND \"Timestamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                   "'";
                        break;
                    case "LocationData":
                        strQuery = "SELECT Count(*) FROM \"" + tableName + "\" " +
                                   "Where \"LocTimeStamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                   "'  AND \"LocTimeStamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") +
                                   "'";
                        break;
                }
                _odbcCommand.CommandText = strQuery;
                _odbcCommand.Parameters.Clear();
                _odbcConnection.Open();
                object objRowCount = _odbcCommand.ExecuteScalar();
                // Count(*) comes back as a 64-bit number and is parsed through its text into int.
                // A count above int.MaxValue throws OverflowException.
                RowCount = int.Parse(objRowCount.ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                // No reader is opened here, so closing the connection is the only cleanup.
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                    _odbcConnection.Close();
            }
            return RowCount;
        }


        /// <summary>
        ///  This Method find all the Location data
        /// </summary>
        /// <param name="reportDefination"></param>
        /// <param name="offset"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public List<Location> FindLocationData(ReportDefination reportDefination, int offset, string limit)
        {
            // Location page query; it joins contact names to location rows and uses the same
            // paging as the other Find methods.
            List<Location> locations;
            string whereClause;
            string sortOrderClause;
            string peerName;
            string peerMDN;
            try
            {
                whereClause = "";
                sortOrderClause = "";
                peerName = "";
                peerMDN = "";

                // Outside dynamic mode the name and MDN patterns are "%%" and no other filter or
                // sort applies.
                if (reportDefination.IsDynamic)
                {
                    // Setting Sort Column Name and Order By Clause       
                    if (!string.IsNullOrEmpty(reportDefination.SortColumn))
                    {
                        sortOrderClause += " ORDER BY \"" + reportDefination.SortColumn.Replace("\"", "\"\"") + "\"";
                    }
                    else
                    {
                        sortOrderClause += " ORDER BY \"LocTimeStamp\"";
                    }
                    if (!string.IsNullOrEmpty(reportDefination.SortOrder))
                    {
                        sortOrderClause += " " + GetSortOrder(reportDefination.SortOrder);
                    }
                    else
                    {
                        sortOrderClause += " DESC";
                    }

                    // Setting Start Date time parameter filter
                    if (reportDefination.FromDate != null)
                    {
                        whereClause += " AND \"LocTimeStamp\" >= '" + reportDefination.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // Setting End Date time parameter filter
                    if (reportDefination.ToDate != null)
                    {
                        whereClause += " AND \"LocTimeStamp\" <= '" + reportDefination.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }

                    // This compares against the raw stored code such as "AVAILABLE", not the
                    // localized label that GetLocationBusinessObject produces.
                    if (!string.IsNullOrEmpty(reportDefination.PresenceStatus))
                    {
                        whereClause += " AND \"LocationData\".\"PresenceStatus\" = @PresenceStatus";
                    }

                    peerName = string.IsNullOrEmpty(reportDefination.Name) ? string.Empty : reportDefination.Name;
                    peerMDN = string.IsNullOrEmpty(reportDefination.MDN) ? string.Empty : reportDefination.MDN;
                }


                locations = new List<Location>();

                using (_odbcDataReader)
                {
                    // The inner join on ContactMDN leaves out location rows with no ContactTable
                    // entry, unlike the outer join in GetContactInformation. DisplayName and MDN
                    // are matched as contains-patterns.
                    _odbcCommand.CommandText = "SELECT \"DisplayName\", \"LocationData\".\"ContactMDN\", \"LATITUDE\", " +
                        "\"LONGITUDE\",\"LocationData\".\"PresenceStatus\", \"LocTimeStamp\" " +
                        "FROM \"ContactTable\", \"LocationData\" " +
                        "WHERE \"ContactTable\".\"ContactMDN\" = \"LocationData\".\"ContactMDN\" " +
                        "AND \"DisplayName\" ILIKE @ContactName AND \"LocationData\".\"ContactMDN\" ILIKE @ContactMDN "
                        + whereClause + sortOrderClause +
                        " LIMIT " + GetLimit(limit) +
                        " OFFSET " + offset + ";";

                    _odbcCommand.Parameters.Clear();
                    // The name is bound under "@ContactName" and the MDN under "@ContactMDN" to
                    // fill the placeholders in the text.
                    _odbcCommand.Parameters.Add(Param_Location_Name, NpgsqlDbType.Varchar).Value = "%" + peerName + "%";
                    _odbcCommand.Parameters.Add(Param_Location_Mdn, NpgsqlDbType.Varchar).Value = "%" + peerMDN + "%";
                    // Bound under the same test that added the placeholder to the where clause.
                    if (reportDefination.IsDynamic && !string.IsNullOrEmpty(reportDefination.PresenceStatus))
                    {
                        _odbcCommand.Parameters.Add("@PresenceStatus", NpgsqlDbType.Varchar).Value = reportDefination.PresenceStatus.ToString();
                    }
                    _odbcConnection.Open();
                    _odbcDataReader = _odbcCommand.ExecuteReader();

                    locations = GetLocationBusinessObject(_odbcDataReader);
                }
                return locations;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                    _odbcConnection.Close();
                _odbcDataReader = null;
            }
        }

        /// <summary>
        /// Function to create Audit business objects for give Data Reader
        /// </summary>
        /// <param name="odbcDataReader"></param>
        /// <returns></returns>
        public List<Audit> GetAuditBusinessObject(NpgsqlDataReader odbcDataReader)
        {
            // Reads from the reader's current position to the end, so rows already passed are not
            // included. The caller owns the reader and its connection.
            List<Audit> audits = new List<Audit>();
            while (odbcDataReader.Read())
            {
                Audit audit = new Audit();

                audit.ActionName = odbcDataReader["ActionName"].ToString();
                // A NULL Timestamp throws InvalidCastException on the DateTime unbox.
                audit.Time = this.GetLocalTime((DateTime)odbcDataReader["Timestamp"]);
                audit.Message = odbcDataReader["Message"].ToString();
                audit.WindowsUser = odbcDataReader["DispatcherUserName"].ToString();

                audits.Add(audit);
            }
            return audits;
        }

        /// <summary>
        /// Function to create Alert business objects for give Data Reader
        /// </summary>
        /// <param name="odbcDataReader"></param>
        /// <returns></returns>
        public List<Alert> GetAlertsBusinessObject(NpgsqlDataReader odbcDataReader)
        {
            // Each row's codes are translated into the labels set by SetLiterals. An AlertType or
            // ActionStatus with no matching case leaves that field unassigned.
            bool trueValue = true;
            List<Alert> alerts = new List<Alert>();
            while (odbcDataReader.Read())
            {
                Alert alert = new Alert();
                // Unboxing to the enum requires the column to come back as the enum's underlying
                // integer type; otherwise the cast throws.
                AlertTypes alertType = (AlertTypes)odbcDataReader["AlertType"];
                switch (alertType)
                {
                    case AlertTypes.IpaAlert:
                        alert.Type = _alertTypeIpaAlert;
                        break;
                    case AlertTypes.OneToOneMissedCall:
                        alert.Type = _oneToOneMissedCallAlert;
                        break;
                    case AlertTypes.PrearrangedGroupMissedCall:
                        alert.Type = _prearrangedGroupMissedCallAlert;
                        break;
                    case AlertTypes.AdhocGroupMissedCall:
                        alert.Type = _adhocGroupMissedCallAlert;
                        break;
                    case AlertTypes.BroadcastMissedCall:
                        alert.Type = _broadcastGroupMissedCallAlert;
                        break;
                }

                // False gives the outgoing label and true the incoming one. A NULL value throws on
                // the bool cast.
                bool isAlertIncoming = (bool)odbcDataReader["IsIncoming"];

                if (isAlertIncoming == false)
                {
                    alert.Direction = _outgoingAlert;
                }
                else if (isAlertIncoming == trueValue)
                {
                    alert.Direction = _incomingAlert;
                }


                alert.Name = odbcDataReader["PeerName"].ToString();
                alert.MDN = odbcDataReader["PeerMDN"].ToString();
                alert.Time = this.GetLocalTime((DateTime)odbcDataReader["AlertTimeStamp"]);

                // Same unboxing rule as AlertType; each of the four statuses maps to its label
                // from SetLiterals.
                ActionStatus actionStatus = (ActionStatus)odbcDataReader["ActionStatus"];
                switch (actionStatus)
                {
                    case ActionStatus.Attended:
                        alert.ActionStatus = _alertActionStatusAttended;
                        break;
                    case ActionStatus.Completed:
                        alert.ActionStatus = _alertActionStatusCompleted;
                        break;
                    case ActionStatus.Parked:
                        alert.ActionStatus = _alertActionStatusParked;
                        break;
                    case ActionStatus.Unattended:
                        alert.ActionStatus = _alertActionStatusUnattended;
                        break;
                }
                alerts.Add(alert);
            }
            return alerts;
        }

        /// <summary>
        /// Function to create Call business objects for give Data Reader
        /// </summary>
        /// <param name="odbcDataReader"></param>
        /// <returns></returns>
        public List<Call> GetCallsBusinessObject(NpgsqlDataReader odbcDataReader)
        {
            // Maps call rows with the same pattern as alerts; DeliveryReport is copied as text,
            // and NULL becomes empty.
            bool trueValue = true;
            List<Call> calls = new List<Call>();

            while (odbcDataReader.Read())
            {
                Call call = new Call();

                call.Name = odbcDataReader["PeerName"].ToString();
                call.MDN = odbcDataReader["PeerMDN"].ToString();
                double duration = 0;
                // A NULL duration is shown as 0. A non-null value must be double precision in the
                // database to unbox to double.
                if (odbcDataReader["CallDuration"] != System.DBNull.Value)
                {
                    duration = (double)(odbcDataReader["CallDuration"]);
                }
                call.Duration = duration;
                call.Time = this.GetLocalTime((DateTime)odbcDataReader["CallTimeStamp"]);
                call.DeliveryReport = odbcDataReader["DeliveryReport"].ToString();
                CallTypes calltype = (CallTypes)odbcDataReader["CallType"];

                switch (calltype)
                {
                    case CallTypes.AdhocCall:
                        call.Type = _callTypeAdhocCall;
                        break;
                    case CallTypes.OneToOneCall:
                        call.Type = _callTypeOneToOneCall;
                        break;
                    case CallTypes.PrearrangedCall:
                        call.Type = _callTypePrearrangedCall;
                        break;
                    case CallTypes.BroadcastCall:
                        // This label is fixed English text, not taken from the resources, so it is
                        // the same in every culture.
                        call.Type = "Broadcast Call";
                        break;
                }

                // False gives the outgoing label and true the incoming one; a NULL throws on the
                // cast.
                bool isCallIncoming = (bool)odbcDataReader["IsIncoming"];

                if (isCallIncoming == false)
                {
                    call.Direction = _callDirectionOutgoing;
                }
                else if (isCallIncoming == trueValue)
                {
                    call.Direction = _callDirectionIncoming;
                }


                calls.Add(call);
            }
            return calls;
        }

        /// <summary>
        /// Function to create Location business objects for give Data Reader
        /// </summary>
        /// <param name="odbcDataReader"></param>
        /// <returns></returns>
        public List<Location> GetLocationBusinessObject(NpgsqlDataReader odbcDataReader)
        {
            // Converts location rows into display objects, with raw presence codes replaced by
            // localized labels.
            List<Location> locations = new List<Location>();

            while (odbcDataReader.Read())
            {
                Location location = new Location();

                location.Name = odbcDataReader["DisplayName"].ToString();
                location.MDN = odbcDataReader["ContactMDN"].ToString();
                location.Latitude = odbcDataReader["LATITUDE"].ToString();
                location.Longitude = odbcDataReader["LONGITUDE"].ToString();
                location.Time = this.GetLocalTime((DateTime)odbcDataReader["LocTimeStamp"]);

                // Matching is exact and case-sensitive on the stored code. Any other text,
                // including NULL (which reads as empty), leaves PresenceStatus unassigned.
                switch (odbcDataReader["PresenceStatus"].ToString())
                {
                    case "OFFLINE":
                        location.PresenceStatus = _locationPresenceStatusOffline;
                        break;

                    case "AVAILABLE":
                        location.PresenceStatus = _locationPresenceStatusAvailable;
                        break;

                    case "DND":
                        location.PresenceStatus = _locationPresenceStatusDnd;
                        break;

                    case "INVALID":
                        location.PresenceStatus = _locationPresenceStatusInvalid;
                        break;
                }

                locations.Add(location);
            }
            return locations;
        }

        /// <summary>
        /// Function to get local time for a given utc time
        /// </summary>
        /// <param name="utcTime"></param>
        /// <returns></returns>
        private DateTime GetLocalTime(DateTime utcTime)
        {
            DateTime result;
            // Returns the stored value unchanged unless the conversion below succeeds.
            DateTime localTime = utcTime;
            // Round-trips the value through text in the current culture. This drops fractional
            // seconds and leaves the Kind as Unspecified, which ToLocalTime treats as UTC. For
            // example, in a UTC+2 zone, 10:00:00.500 becomes 12:00:00.
            DateTime.TryParse(utcTime.ToString(), out result);
            {
                // A failed parse leaves result at DateTime.MinValue, so year 1 marks failure and
                // the original value is returned unconverted. A genuine year-1 timestamp is also
                // left as it is.
                if (result.Year != DateTime.MinValue.Year)
                {
                    localTime = result.ToLocalTime();
                }
            }
            return localTime;
        }

        /// <summary>
        /// Function to restrict a sort order to ASC or DESC
        /// </summary>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        private static string GetSortOrder(string sortOrder)
        {
            // Trims and ignores case, so " asc " gives ASC. Anything else, including null, empty
            // or "Ascending", gives DESC, so only these two words ever reach the query.
            if (sortOrder != null && string.Equals(sortOrder.Trim(), "ASC", StringComparison.OrdinalIgnoreCase))
            {
                return "ASC";
            }
            return "DESC";
        }

        /// <summary>
        /// Function to restrict a row limit to a number or ALL
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        private static string GetLimit(string limit)
        {
            int value;
            // Parses with the invariant culture, so "50" gives "50" and "0" gives "0", which
            // returns an empty page.
            if (int.TryParse(limit, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value >= 0)
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
            // Null, negative or non-numeric text gives ALL, which PostgreSQL reads as no row
            // limit. For example, "-1" or "all" both return every row after the offset.
            return "ALL";
        }

    }
}
