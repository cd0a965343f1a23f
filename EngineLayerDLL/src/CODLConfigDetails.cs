/*
 * Groups eight integer limits (interval, duration, member counts and a guard timer) that all start
 * at zero.
 */
namespace EngineLayerDLL
{
    public class CODLConfigDetails
    {
        public int m_nMaxInterval;
        public int m_nMinInterval;
        public int m_nMaxDuration;
        public int m_nMinDuration;
        public int m_nMaxContiniousMemberCount;
        public int m_nMinContiniousMemberCount;
        public int m_nGaurdTimer;
        public int m_nMaxMemberCount;

        /// <summary>
        /// No validation is done, so a minimum may exceed its maximum unless the caller keeps them
        /// consistent.
        /// </summary>
        public CODLConfigDetails()
        {
            m_nMaxInterval = 0;
            m_nMinInterval = 0;
            m_nMaxDuration = 0;
            m_nMinDuration = 0;
            m_nMaxContiniousMemberCount = 0;
            m_nMinContiniousMemberCount = 0;
            m_nGaurdTimer = 0;
            m_nMaxMemberCount = 0;        
        }
    }
}
