/*
 * Mutable record of six strings, one double and one timestamp, exposed through auto-properties
 * with no validation or computed values.
 */
using System;

namespace ReportEngine
{
    public class Call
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
        /// No unit or range is enforced: an unset value reads as 0, and negative or NaN values are
        /// stored as given.
        /// </summary>
        public double Duration
        {
            get;
            set;
        }
        public String Type
        {
            get;
            set;
        }
        public String Direction
        {
            get;
            set;
        }
        public DateTime Time
        {
            get;
            set;
        }
        public String RecordingAvailablity
        {
            get;
            set;
        }
        public String DeliveryReport
        {
            get;
            set;
        }
    }
}
