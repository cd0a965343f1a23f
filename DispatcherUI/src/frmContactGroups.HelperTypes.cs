/*
 * Plain data holders with public fields and no behaviour of their own, plus a static selection
 * value on frmContactGroups and a fixed set of integer error codes. Each constructor allocates its
 * collections, so new instances start with empty lists and an empty dictionary rather than null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DispatcherShared;
using WeifenLuo.WinFormsUI.Docking;

namespace DispatcherUI
{
    public partial class frmContactGroups : DockContent
    {
        /// <summary>
        /// Static, so one value is shared across all instances of the form, starting as an empty
        /// string.
        /// </summary>
        static string m_strSelectedAdhocGroup = string.Empty;    
    }

    public class CMonitoredGroup
    {
        public CMonitoredGroup()
        {
        }
        public string strGroupID;
        public string strGroupName;
        public bool IsSessionActive;
        public string strSessionID;
        public int nSourceForm;
        /// <summary>
        /// Defaults to 1, while the other fields start at null, false or 0.
        /// </summary>
        public int nGroupType = 1;
    }

    public class CLocateMembers
    {
        public ArrayList MEMBERS;
        public ArrayList NAME;
        public Dictionary<string, string> m_dictMdnToName;
        public CLocateMembers()
        {
            MEMBERS = new ArrayList();
            NAME = new ArrayList();
            m_dictMdnToName = new Dictionary<string,string>();            
        }
    }
    public class CLocateGroups
    {
        public ArrayList GROUPID;
        public ArrayList GROUPNAME;
        public ArrayList GROUPMEMBERS;
        /// <summary>
        /// The constructor does not set this field, so it starts at 0.
        /// </summary>
        public int m_nRowIndex;

        public CLocateGroups()
        {
            GROUPID = new ArrayList();
            GROUPNAME = new ArrayList();
            GROUPMEMBERS = new ArrayList();
        }

    }
    public class CLocateADGroup
    {
        public ArrayList ADGROUPID;
        public ArrayList ADGROUPNAME;

        public CLocateADGroup()
        {
            ADGROUPID = new ArrayList();
            ADGROUPNAME = new ArrayList();
        }
    }

    public class CLocateADGroupMembers
    {
        public ArrayList ADGROUPMEMBERS;
        public ArrayList ADGROUPMEMBERSNAME;
      
        public CLocateADGroupMembers()
        {
            ADGROUPMEMBERS = new ArrayList();
            ADGROUPMEMBERSNAME = new ArrayList();
        }
    }

    /// <summary>
    /// Holds only constants: seven distinct int codes from 0 to 6, with no instances needed.
    /// </summary>
    public sealed class CallError
    {
        public const int nMaxAdhocGroupMem = 0;
        public const int nFeatureNotSupported = 1;
        public const int nMaxCallLimitReached = 2;
        public const int nMemOffline = 3;
        public const int nMemDnd = 4;
        public const int nCallError = 5;
        public const int nMimMembers = 6;
    }
}
