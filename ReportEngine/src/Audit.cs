/*
 * Mutable record of three strings and a timestamp; its auto-properties do no checks, so any field
 * may be null or empty.
 */
using System;

namespace ReportEngine
{
    public class Audit
    {
        public String ActionName
        {
            get;
            set;
        }
        public String Message
        {
            get;
            set;
        }
        public DateTime Time
        {
            get;
            set;
        }
        public String WindowsUser
        {
            get;
            set;
        }
    }
}
