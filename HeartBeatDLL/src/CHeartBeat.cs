using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Diagnostics;
using Dispatcher_Queue;
using DispatcherShared;
using System.Collections;
using ModuleLoader;

namespace HeartBeatDLL
{
    public sealed class HBTimerValue
    {
        public HBTimerValue()
        { 
        }

        public static int nHeartBeatCheck = 6000;
    }

    public sealed class HBConstantValue
    {
        public static int nHBThresholdLimit = 1;

        public static int ThresholdHeartBeatLimit
        {
            set 
            {
                nHBThresholdLimit = value;
            }
            get 
            {
                return nHBThresholdLimit;
            }
        }
    }
	public class CHeartBeat:IHBInterface
	{
		
		/// <summary>
		/// The queue is only ever enqueued and enumerated, never dequeued, so a registered thread
		/// stays monitored for the life of this object.
		/// </summary>
		private Queue<ThreadMonitor> _monitoredThread = new Queue<ThreadMonitor>();
		private Dictionary<eModuleID, HeartBeatAnalyzer> m_mapOfHBModuleToHBAnlayzer = new Dictionary<eModuleID, HeartBeatAnalyzer>();

		private CHeartBeat()
		{
			_heartBeatChecker = null;
			m_intfModuleLoader = null;
		}
		
		public void RegisterThread(ThreadMonitor threadMonitor)
		{
			lock (_monitoredThread)
			{
				_monitoredThread.Enqueue(threadMonitor);
			}
		}
		
		/// <summary>
		/// Runs on a thread-pool thread each time the timer elapses. The check walks a copy taken
		/// under the lock, so RegisterThread may enqueue meanwhile.
		/// </summary>
		private void OnHeartBeatTimedEvent(Object source, ElapsedEventArgs e)
		{
			try
			{
				ThreadMonitor[] monitoredThreads;
				lock (_monitoredThread)
				{
					monitoredThreads = _monitoredThread.ToArray();
				}
				foreach (ThreadMonitor aThrdMonitor in monitoredThreads)
				{
					if ((aThrdMonitor.ThreadInfo.ThreadState & System.Threading.ThreadState.Stopped) != 0 ||
						(aThrdMonitor.ThreadInfo.ThreadState & System.Threading.ThreadState.Aborted) != 0)
					{
						postLoggertNotification(eLogMesssageType.ERROR_LOG, "-------------------->>>>>>>> " + aThrdMonitor.ThreadName + " is not working");
					}
					else if (aThrdMonitor.ThreadInfo.Name == null)
					{
						postLoggertNotification(eLogMesssageType.ERROR_LOG, "-------------------->>>>>>>> " + aThrdMonitor.ThreadName + " is not working");
					}
				}
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// Must run before InitalizeHBInterface, because both the success and the failure paths
		/// post to the logger queue created here.
		/// </summary>
		public void ZMQInitialization()
		{
            _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.SNDR), false);
        }

		public static IHBInterface GetHeartBeatInterface()
		{
			// Lazy creation is unsynchronised, so two first callers on different threads can each
			// create an instance.
			if(_heartBeatInterface == null)
			{
				_heartBeatInterface = new CHeartBeat();	
			}
			return _heartBeatInterface;
		}
		
		private static CHeartBeat _heartBeatInterface;
		private System.Timers.Timer _heartBeatChecker;
		IModuleLoader m_intfModuleLoader;
		
		#region Intfc Function Implmnt

		public int InitalizeHBInterface(IModuleLoader intfModuleHandler)
		{
			int nRetVal = 0;

			try
			{
				m_intfModuleLoader = intfModuleHandler;

				// HBCHECK is the interval in milliseconds. A missing, non-numeric or non-positive
				// value throws here and the method returns -1 with no timer.
				_heartBeatChecker = new System.Timers.Timer(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("HBCHECK")));
				//Hook up the event handler for the Elasped event
				_heartBeatChecker.Elapsed += new System.Timers.ElapsedEventHandler(OnHeartBeatTimedEvent);
				// AutoReset keeps the check repeating; without it the check would fire once only.
				_heartBeatChecker.AutoReset = true;
				nRetVal = 0;
                postLoggertNotification(eLogMesssageType.INFO_LOG, "HEARTBEAT LAYER:INITIALIZED SUCCESSFULLY");
			}
			catch (Exception ex)
			{
                postLoggertNotification(eLogMesssageType.EXCEPTION_LOG, "HEARTBEAT LAYER:" + ex.ToString());
				nRetVal = -1;
			}

			return nRetVal;
		}

		public int StartProcessing()
		{
			// Throws if initialisation failed, since the timer is then still null.
			_heartBeatChecker.Start();
			return 0;
		}

		public int UnInitializeHBInterface()
		{
			return 0;
		}
		#endregion
		
        #region Variable Declaration
        /// <summary>
        /// Queue for posting application notification to the Logger Layer
        /// </summary>
        private Disp_QueueWrapper _loggerSenderWrapper;

        #endregion
        /// <summary>
        ///  This method post notification to the application logger queue
		///  to display log notification
		/// </summary>
        /// <param name="MsgType">Type of the log Message</param>
        /// <param name="strLogMessage">log string message</param>
		private void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
		{
			Disp_QueueMessage messageObject = new Disp_QueueMessage();
			
			//Set Message Queue Label = "Log"
			messageObject.QueueMessageFormat.Label = "Log";

			// Set the app specific member with MsgType
			messageObject.QueueMessageFormat.AppSpecific = (System.Int32)MsgType;
            // Every log line carries this prefix, so the logger can tell heartbeat messages apart.
            string str = "HBLAYER   \t\t";
            str += strLogMessage;
			// Set the log string message as a message body
			messageObject.QueueMessageFormat.Body = str;

			//Post the Log Message notification string to Logger layer queue
		
			_loggerSenderWrapper.SendMessage(messageObject);
		}
	}
}
