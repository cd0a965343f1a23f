/*
 * Keeps two separate tallies per instance, heartbeats seen and heartbeats missed. Each is raised
 * by one and cleared to zero only through its own methods.
 */
namespace HeartBeatDLL
{
	public class HeartBeatAnalyzer
	{
		#region Variable Declaration

		private int m_nHeartBeatCount;
		/// <summary>
		/// Miss counter; ResetHeartBeat leaves it untouched, so clear it with
		/// ResetNoHeartBeatCount.
		/// </summary>
		private int m_nNoHeartBeats;

		#endregion Variable Declaration

		#region Constructor

		public HeartBeatAnalyzer()
		{
			m_nHeartBeatCount = 0;
			m_nNoHeartBeats = 0;
		}

		#endregion Constructor

		#region Public Method(s)

		public void IncrementNoHeartBeat()
		{
			m_nNoHeartBeats++;
		}

		public int GetNonHeartBeatCount()
		{
			return m_nNoHeartBeats;
		}

		public void ResetNoHeartBeatCount()
		{
			m_nNoHeartBeats = 0;
		}

		public void SetHeartBeat()
		{
			m_nHeartBeatCount++;
		}

		public void ResetHeartBeat()
		{
			m_nHeartBeatCount = 0;
		}

		public int GetHeartBeat()
		{
			return m_nHeartBeatCount;
		}

		#endregion Public Method(s)

	}//End of Class HeartBeatAnalyzer
}
