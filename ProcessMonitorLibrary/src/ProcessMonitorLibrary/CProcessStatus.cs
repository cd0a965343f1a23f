/*
 * Holds one Process reference together with arrays of process names, ids, CPU times and virtual,
 * private and physical memory sizes. Every property is a plain get and set over its backing field
 * with no copying or validation, so an array assigned here is the same array other readers get
 * back, and later changes to it are visible to them.
 */
using System;
using System.Diagnostics;

namespace ProcessMonitorLibrary
{
    public class CProcessStatus
    {

        /// <summary>
        /// Leaves every field null, so callers must assign the arrays before reading their elements
        /// or lengths.
        /// </summary>
        public CProcessStatus()
        {
        }

        public Process ProcessVar
        {
            get
            {
                return m_tProcessVar;
            }
            set
            {
                m_tProcessVar = value;
            }
        }

        private string[] m_processName;
        public string[] ProcessName
        {
            get
            { 
                return m_processName;
            }
            set 
            { 
                m_processName = value;
            }
              
        }

        private Int32[] m_processId;
        public Int32[] processId
        {
            get
            {
                return m_processId;
            }
            set
            {
                m_processId = value;
            }
        }

        private TimeSpan[] m_processCpuUsage;
        /// <summary>
        /// Holds TimeSpan durations of processor time rather than percentages, even though the
        /// backing field is named m_processCpuUsage.
        /// </summary>
        public TimeSpan[] ProcessCpuTime
        {
            get
            {
                return m_processCpuUsage;
            }
            set
            {
                m_processCpuUsage = value;
            }
        }

        private long[] m_processVirtualMemory;
        public long[] ProcessVirtualMemory
        {
            get
            {
                return m_processVirtualMemory;
            }
            set
            {
                m_processVirtualMemory = value;
            }
        }

        private long[] m_processPrivateMemory;
        public long[] ProcessPrivateMemory
        {
            get
            {
                return m_processPrivateMemory;
            }
            set
            {
                m_processPrivateMemory = value;
            }
        }

        private long[] m_processPhysicalMemory;
        public long[] ProcessPhysicalMemory
        {
            get
            {
                return m_processPhysicalMemory;
            }
            set
            {
                m_processPhysicalMemory = value;
            }
        }

        private Process m_tProcessVar;
    }
}
