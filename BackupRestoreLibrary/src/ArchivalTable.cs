/*
 * Describes one table's archival settings and two comparers that sort such tables by Sequence,
 * rising or falling, plus exceptions for failed archiving and limited space.
 */
using System;
using System.Collections.Generic;

namespace BackupRestoreLibrary
{
    public class ArchivalTable
    {
        public string TableName { get; set; }
        public string SelectQuery { get; set; }
        public string DeleteQuery { get; set; }
        public bool IsDependent { get; set; }
        /// <summary>
        /// Sequence is the only property the comparers read, so it alone sets a table's place in a
        /// sorted list.
        /// </summary>
        public int Sequence { get; set; }
    }

    class ArchivalTable_SortAscendingOrder : IComparer<ArchivalTable>
    {
        /// <summary>
        /// Orders from low to high: Sequence 1 against 3 returns -1, so the first sorts ahead; both
        /// arguments must be non-null since Sequence is read directly.
        /// </summary>
        public int Compare(ArchivalTable x, ArchivalTable y)
        {
            if (x.Sequence > y.Sequence)
            {
                return 1;
            }
            else if (x.Sequence < y.Sequence)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
    class ArchivalTable_SortDecendingOrder : IComparer<ArchivalTable>
    {
        /// <summary>
        /// Same tests with the signs swapped, so Sequence 3 against 1 returns -1 and higher numbers
        /// come first.
        /// </summary>
        public int Compare(ArchivalTable x, ArchivalTable y)
        {
            if (x.Sequence < y.Sequence)
            {
                return 1;
            }
            else if (x.Sequence > y.Sequence)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }

    [Serializable]
    public class FailedToArchiveException : Exception
    {
        public int ErrorCode { get; private set; }
        public string LogMessage { get; private set; }
        public int ExceptionId { get; private set; }

        /// <summary>
        /// The message goes to the base Exception; the log text and id are kept in their own
        /// properties.
        /// </summary>
        public FailedToArchiveException(string message, int exceptionId, string logMessage)
            : base(message)
        {
            LogMessage = logMessage;
            ExceptionId = exceptionId;
        }
    }

    [Serializable]
    public class LimitedSpace : Exception
    {
        public LimitedSpace(string message)
            : base(message)
        {
        }
    }
}
