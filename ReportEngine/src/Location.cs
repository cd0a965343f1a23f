/*
 * Mutable record of five strings and one timestamp; its auto-properties store whatever they are
 * given.
 */
using System;

namespace ReportEngine
{
    public class Location
    {
        public String Name
        {
            get;
            set;
        }
        public String MDN
        {
            get;
            set;
        }
        /// <summary>
        /// Coordinates are kept as text, so they are never parsed or range-checked here; any
        /// numeric use needs parsing first.
        /// </summary>
        public String Latitude
        {
            get;
            set;
        }
        public String Longitude
        {
            get;
            set;
        }
        public DateTime Time
        {
            get;
            set;
        }
        public String PresenceStatus
        {
            get;
            set;
        }
    }
}
