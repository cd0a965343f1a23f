using System;
using System.Collections;
using CommonInterfaceInfrastructure;
using ModuleLoader;

namespace DravaVel
{
    /// <summary>
    /// Target of a one-to-one call.
    /// </summary>
    [Serializable]
    public class OneToOneCallReqDetails : CallReqDetails
    {
    }

    /// <summary>
    /// Ad hoc call to the members in MdnList (names in NameList); GroupID is the local group, if any.
    /// </summary>
    [Serializable]
    public class AdhocCallReqDetails : CallReqDetails
    {
    }

    /// <summary>
    /// Call to the pre-arranged group ID.
    /// </summary>
    [Serializable]
    public class GroupCallReqDetails : CallReqDetails
    {
    }

    /// <summary>
    /// Join of the group ID's call session SessionID that is already going on.
    /// </summary>
    [Serializable]
    public class JoinGroupCallReqDetails : CallReqDetails
    {
    }

    /// <summary>
    /// Call to the broadcast group ID.
    /// </summary>
    [Serializable]
    public class BroadcastGroupCallReqDetails : CallReqDetails
    {
    }

    /// <summary>
    /// The call the dispatcher has selected and will place with the next push-to-talk press
    /// (the call ready state). IsReadyStateRequired: a selection waits for that press instead of
    /// calling at once.
    /// </summary>
    public class CallReadyContext
    {
        private static readonly CallReadyContext _instance = new CallReadyContext();

        private CallReadyContext()
        {
            IsReadyStateRequired = true;
        }

        public static CallReadyContext Instance
        {
            get { return _instance; }
        }

        public CallTypes CallType { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public ArrayList NameList { get; set; }
        public ArrayList MdnList { get; set; }
        public MakeCallSource Source { get; set; }
        public bool IsReady { get; set; }
        public bool IsReadyStateRequired { get; set; }

        public void ResetCallReadyContext()
        {
            CallType = CallTypes.Any;
            ID = string.Empty;
            Name = string.Empty;
            NameList = null;
            MdnList = null;
            IsReady = false;
        }
    }

    /// <summary>
    /// One audio device chosen in the settings for calls.
    /// </summary>
    public class AudioContext
    {
        public AudioDeviceType DeviceType { get; private set; }
        public int PriorityID { get; private set; }
        public string DeviceID { get; private set; }
        public string DeviceName { get; private set; }
        public string VID_PID { get; private set; }

        public void SetAudioContext(AudioDeviceType deviceType, int priorityID, string deviceID, string deviceName, string vidPid)
        {
            DeviceType = deviceType;
            PriorityID = priorityID;
            DeviceID = deviceID;
            DeviceName = deviceName;
            VID_PID = vidPid;
        }

        public void ResetAudioContext()
        {
            SetAudioContext(AudioDeviceType.None, 0, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// The call going on, the device that placed it or holds the floor (Key is its VID_PID) and
    /// the audio devices in use.
    /// </summary>
    public class CallContext
    {
        private static readonly CallContext _instance = new CallContext();

        private CallContext()
        {
            InputAudioContext = new AudioContext();
            OutputAudioContext = new AudioContext();
        }

        public static CallContext Instance
        {
            get { return _instance; }
        }

        public AccessoryType AccessoryType { get; private set; }
        public string DeviceName { get; private set; }
        public string Key { get; private set; }
        public bool FloorTaken { get; set; }
        public AudioContext InputAudioContext { get; private set; }
        public AudioContext OutputAudioContext { get; private set; }

        public CurrentCallInfo CurrentCallInformation
        {
            get { return CurrentCallInfo.Instance; }
        }

        public void SetCallContext(AccessoryType accessoryType, string deviceName, string key)
        {
            AccessoryType = accessoryType;
            DeviceName = deviceName;
            Key = key;
        }
    }

    /// <summary>
    /// Floor state of the call and the last floor request sent.
    /// </summary>
    public class StateOfCall
    {
        private static readonly StateOfCall _instance = new StateOfCall();

        public static StateOfCall Instance
        {
            get { return _instance; }
        }

        public CallState CallState { get; set; }
        public Command RequestType { get; set; }
    }

    /// <summary>
    /// Every call the panels start goes through InitiateCall: the target becomes the call ready
    /// context and the main window moves to the call ready state (a join goes out at once).
    /// </summary>
    public class CallStateManager
    {
        private static readonly CallStateManager _instance = new CallStateManager();
        private IUIInterface _uiInterface;

        public static CallStateManager Instance
        {
            get { return _instance; }
        }

        public void SetCallStateManager(IUIInterface uiInterface)
        {
            _uiInterface = uiInterface;
        }

        /// <summary>
        /// Returns 0 when the call is set up, -1 when a call is already going on or the request
        /// is of no known kind.
        /// </summary>
        public int InitiateCall(CallReqDetails callReqDetails)
        {
            if (_uiInterface == null || callReqDetails == null || CallContext.Instance.CurrentCallInformation.CallStatus != 0)
            {
                return -1;
            }

            CallReadyContext context = CallReadyContext.Instance;
            context.ResetCallReadyContext();
            context.ID = callReqDetails.ID;
            context.Name = callReqDetails.Name;
            context.NameList = callReqDetails.NameList;
            context.Source = callReqDetails.SourceID;
            if (callReqDetails is OneToOneCallReqDetails)
            {
                context.CallType = CallTypes.INDIVIDUAL_CALL;
                context.ID = callReqDetails.MDN;
            }
            else if (callReqDetails is AdhocCallReqDetails)
            {
                context.CallType = CallTypes.ADHOC_CALL;
                context.ID = callReqDetails.GroupID;
                context.MdnList = callReqDetails.MdnList;
            }
            else if (callReqDetails is JoinGroupCallReqDetails)
            {
                context.CallType = CallTypes.BROADCAST_CALL_INDIVIDUAL;
            }
            else if (callReqDetails is GroupCallReqDetails)
            {
                context.CallType = CallTypes.GROUP_CALL;
            }
            else if (callReqDetails is BroadcastGroupCallReqDetails)
            {
                context.CallType = CallTypes.BROADCAST_CALL_GROUP;
            }
            else
            {
                return -1;
            }
            // A group picked by its ID alone is shown (and called) under its stored name.
            if (string.IsNullOrEmpty(context.Name) && (context.CallType == CallTypes.GROUP_CALL || context.CallType == CallTypes.BROADCAST_CALL_INDIVIDUAL))
            {
                context.Name = _uiInterface.GetModuleLoader().GetDBInterface().GetGroupName(context.ID);
            }
            context.IsReady = true;

            bool readyStateRequired = context.IsReadyStateRequired;
            // A join needs no call ready state: the group's session already exists.
            context.IsReadyStateRequired = readyStateRequired && !(callReqDetails is JoinGroupCallReqDetails);
            try
            {
                _uiInterface.MoveToCallReadyState(callReqDetails);
            }
            finally
            {
                context.IsReadyStateRequired = readyStateRequired;
            }
            return 0;
        }
    }
}
