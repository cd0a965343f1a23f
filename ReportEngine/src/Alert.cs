/*
 * Plain mutable record of five string properties and one timestamp, all auto-implemented with
 * public get and set, so nothing is validated and unset strings stay null.
 */
using System;

namespace ReportEngine
{
    public class Alert
    {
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
        public String ActionStatus
        {
            get;
            set;
        }
        /// <summary>
        /// When never assigned, this reads as DateTime.MinValue.
        /// </summary>
        public DateTime Time
        {
            get;
            set;
        }
    }
}
