/*
 * Shared static settings for display formats and two PostgreSQL connection strings.
 */
using System.Windows.Forms;
using Npgsql;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using DispatcherShared;



namespace ArchivalViewer
{
    public class Utility
    {
        public static string DateFormat = "MM/dd/yy";
        /// <summary>
        /// "hh" is the 12-hour clock, so "tt" is needed to tell AM from PM.
        /// </summary>
        public static string TimeFormat = "hh:mm:ss tt";

        
        public static string TempDbName = "DispatchArchivalDB";

        public static string Port = DispatcherShared.SharedProperties.PgPortNumber;

        /// <summary>
        /// Static initializers run in the order they are written, so Port and TempDbName must stay
        /// above this line or they would be null when the string is built.
        /// </summary>
        public static string strConnTempDbPGSql = "Server=localhost;Port=" + Port + ";Database="
            + TempDbName + ";User Id=postgres; Password="
            + DispatcherShared.SharedProperties.PGPassword + ";";
        public static string strConnLiveDbPGSql = DispatcherShared.SharedProperties.PGConnectionString;

        public static string GetDispatchersMDN() { return "MDN"; }
    }
}
