/*
 * Holds the dispatcher's ID, presence, activation, desktop user, name, MDN, login time and ad hoc
 * group limit, with constructor defaults.
 */
namespace EngineLayerDLL
{
    public class CDispatcherInfo
    {
        public int  m_nDispatcherID;
	    public string m_strDispatcherPresenceStatus;
	    public int  m_nActivationStatus;
        public long  m_nDesktopUserID;
        public string m_strDispatcherName;
        public string m_strDispatcherMDN;
		public string m_dtLoginTime;
        public int m_nMaxAdhocGrpSize;
        /// <summary>
        /// m_dtLoginTime is left null, presence starts as OFFLINE and the ad hoc group limit as 10.
        /// </summary>
        public CDispatcherInfo()
        {
            m_nDispatcherID = 0;
            m_strDispatcherPresenceStatus = "OFFLINE";
            m_nActivationStatus = 0;
            m_nDesktopUserID = 0;
            m_strDispatcherName = "";
            m_strDispatcherMDN = "";
            m_nMaxAdhocGrpSize = 10;        
        }

    }
}
