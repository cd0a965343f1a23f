/*
 * Maps each QueryID value to a fixed PostgreSQL command string for the dispatcher, audit,
 * Windows-login, last-map-member and map-colour tables. Every query except the count template uses
 * named @ parameters that the caller binds by exactly these names. The count template instead has
 * composite-format placeholders that the caller must fill.
 */
using System;
using System.Linq;
using ModuleLoader;

namespace DBLayerDLL
{
    class CQuery
    {
        public CQuery()
        {

        }

        /// <summary>
        /// A single switch picks the text for the given ID. IDs without a case fall through and get
        /// the initial empty string.
        /// </summary>
        public static string GetQuery(QueryID nQuery)
        {
            string sQuery = "";
            switch (nQuery)
            {
                case QueryID.CheckDispatcherExist:
                    // The query returns the DispatcherID row for a hardware ID, so the dispatcher
                    // exists only when a row comes back.
                    sQuery = "select \"DispatcherID\" from \"DispatcherInfo\" where \"HardwareID\" = @HardwareID";
                    break;
                case QueryID.GetDispatcherDetalis:
                    sQuery = "SELECT \"DispatcherID\", \"DispatcherMDN\", \"DispatcherDisplayName\", \"LastMapCenterLat\", \"LastMapCenteLong\", \"LastMapZoom\", \"DispatcherVersion\", \"PresenceStatus\"" + " from \"DispatcherInfo\"" + " where \"HardwareID\" = @HardwareID";                    
                    break;
                case QueryID.InsertDispatcher:
                    // Only the version and hardware ID are set here. Name, MDN, presence and map
                    // fields are filled later through UpdateDispatcher and UpdateMapCoordinates,
                    // keyed by DispatcherID.
                    sQuery = "INSERT INTO \"DispatcherInfo\"(\"DispatcherVersion\",\"HardwareID\") VALUES (@DispatcherVersion, @HardwareID)";
                    break;
                case QueryID.UpdateDispatcher:
                    sQuery = "UPDATE \"DispatcherInfo\" SET \"DispatcherMDN\"=@DispatcherMDN, \"DispatcherDisplayName\"=@DispatcherDisplayName, \"PresenceStatus\"=@PresenceStatus" + " where \"DispatcherID\"=@DispatcherID;";
                    break;
                case QueryID.UpdateMapCoordinates:
                    sQuery = "UPDATE \"DispatcherInfo\" SET \"LastMapCenterLat\"=@LastMapCenterLat, \"LastMapCenteLong\"=@LastMapCenteLong, \"LastMapZoom\"=@LastMapZoom where \"DispatcherID\"=@DispatcherID";
                    break;
                case QueryID.InsertNewAudit:                  
                    // AuditID is part of the column list, so its value comes from the caller.
                    sQuery = "INSERT INTO \"AUDIT\"(\"AuditID\",\"DispatcherID\", \"EventID\", \"Status\", \"Timestamp\", \"Message\", \"TransactionKey\", \"DispatcherUserName\") VALUES (@AuditID,@DispatcherID, @EventID, @Status, @Timestamp, @Message, @TransactionKey, @DispatcherUserName)";
                    break;
                case QueryID.InsertWindowsUserDetails:
                    sQuery = "INSERT INTO \"WindowsUserDetails\"(\"DispatcherID\", \"WindowsUserName\", \"LoginTime\") VALUES (@DispatcherID, @WindowsUserName, @LoginTime)";                    
                    break;
                case QueryID.SelectUserWindowsDetails:
                    // The dispatcher filter is bound under the parameter name @WindowsUserDetails,
                    // not @DispatcherID.
                    sQuery = "SELECT \"WindowsUserID\" FROM \"WindowsUserDetails\" where \"DispatcherID\" = @WindowsUserDetails and \"LoginTime\" = @LoginTime;"; 
                    break;
                case QueryID.UpdateWindowsLogoutTime:
                    // The row is found by dispatcher and login time, so the caller must pass the
                    // same LoginTime value that was inserted.
                    sQuery = "UPDATE \"WindowsUserDetails\" SET \"LogoutTime\"=@LogoutTime WHERE \"DispatcherID\" = @DispatcherID and \"LoginTime\" = @LoginTime";
                    break;
                case QueryID.DeleteLastMapMembers:
                    // There is no WHERE clause, so this removes the rows of every dispatcher.
                    sQuery = "DELETE FROM \"LastMapMembers\"";
                    break;
                case QueryID.InsertLastMapMembers:
                    sQuery = "INSERT INTO \"LastMapMembers\"(\"DispatcherID\", \"MemberMDN\") VALUES (@DispatcherID, @MemberMDN)";
                    break;
                case QueryID.GetMapColors:
                    // DISTINCT ON keeps one row per Id. Without an ORDER BY, which row is kept for
                    // a duplicated Id is not defined.
                    sQuery = "SELECT DISTINCT ON (\"Id\") *   FROM \"MapColorSettings\"";
                    break;
                case QueryID.InsertMapColor:
                    sQuery = "INSERT INTO \"MapColorSettings\"(\"Id\", \"Color\", \"Type\", \"DispatcherId\") " + "VALUES (@Id, @Color, @Type, @DispatcherId)";
                    break;
                case QueryID.UpdateMapColor:
                    sQuery = "UPDATE \"MapColorSettings\" SET \"Color\"=@Color " + " WHERE \"Id\"=@Id and \"Type\"=@Type";
                    break;
                case QueryID.DeleteMapColor:
                    // This deletes the rows of every Type for the Id, while UpdateMapColor also
                    // matches on Type.
                    sQuery = "DELETE FROM \"MapColorSettings\" WHERE \"Id\"=@Id";
                    break;
                case QueryID.GetDBCountInfo:
                    // The placeholders are the table, the column and a value that is already
                    // inside single quotes. For example, the arguments "AUDIT", "EventID" and 5
                    // give ... FROM "AUDIT" WHERE "EventID" = '5';
                    sQuery = "SELECT COUNT (*) FROM \"{0}\" WHERE \"{1}\" = '{2}';";
                    break;
            }
            return sQuery;
        }
    }
}
