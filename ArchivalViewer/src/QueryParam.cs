/*
 * Filter settings for log queries. A base class holds name, MDN, date range, paging and sort
 * fields, and subclasses add an alert, call or audit type, each starting at Any.
 */
using System;

namespace ArchivalViewer
{
    public class LogsFilterPrams
    {
        /// <summary>
        /// Strings start empty rather than null, so they can be read without null checks.
        /// SortColumn is not set and stays null.
        /// </summary>
        public LogsFilterPrams()
        {
            CurrentPage = 0;
            Direction = ArchivalViewer.Direction.Any;
            EndIndex = 0;
            FromDate = null;
            // Without a sort change, results are requested newest or highest first.
            IsDescending = true;
            Mdn = String.Empty;
            Name = String.Empty;
            StartIndex = 0;
            ToDate = null;
            Description = String.Empty;
        }

        public string SortColumn { get; set; }
        public bool IsDescending { get; set; }

        public string Name { get; set; } 
        public string Mdn { get; set; }
       
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public int CurrentPage { get; set; }

        public Direction Direction { get; set; }
        /// <summary>
        /// Nullable dates let a missing bound stay distinct from any real DateTime, including
        /// MinValue.
        /// </summary>
        public System.Nullable<DateTime> ToDate { get; set; }
        public System.Nullable<DateTime> FromDate { get; set; }
        public string Description { get; set; }

    }

    [Serializable()]
    public class AlertLogsFilterParams : LogsFilterPrams
    {
        /// <summary>
        /// The base constructor runs first, so the shared fields already hold their defaults when
        /// AlertType is set.
        /// </summary>
        public AlertLogsFilterParams()
        {
            AlertType = AlertTypes.Any;
        }
        public AlertTypes AlertType { get; set; }
    }

    [Serializable()]
    public class CallLogsFilterParams : LogsFilterPrams
    {
        public CallLogsFilterParams()
        {
            CallType = CallTypes.Any;
        }
        public CallTypes CallType { get; set; }
    }

    public class AuditLogsFilterParams : LogsFilterPrams
    {
        public AuditLogsFilterParams()
        {
            AuditType = AuditTypes.Any;
        }
        public AuditTypes AuditType { get; set; }
    }
}
