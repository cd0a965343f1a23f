/*
 * Declares the enumerations for engine progress, process state and call status; ProcessState.IDLE
 * is the state the track-app handler sets on initialization.
 */
namespace EngineLayerDLL
{
    /// <summary>
    /// Only Idle is given a value and the rest count up by one, so InitializationSent is 1 and
    /// OnIPA is 15. Inserting a member renumbers every later one.
    /// </summary>
    public enum eCurrentState
    {
        Idle = 0,
        InitializationSent,
        Initializing,
        Initialized,
        InitializationFailed,
        ActivationSent,
        Activating,
        Activated,
        ActivationFailed,
        LoggingInSent,
        LoggingIn,
        Loggined,
        LoginFailed,
        MakeCall,
        OnCall,
        OnIPA
    }


    /// <summary>
    /// No explicit values: IDLE is 0 and each later member is one more, so member order defines the
    /// numbers.
    /// </summary>
    public enum ProcessState
    {
        IDLE,
        INITIALIZE,
        INITIALIZATIONSENT,
        INITIALIZING,
        INITIALIZED,
        INITIALIZATIONFAILED,
        SETCLIENTFEATURESET,
        SETCLIENTFEATURESETSENT,
        SETCLIENTFEATURESETTING,
        SETCLIENTFEATURESETSUCCESSFULL,
        SETCLIENTFEATURESETFAILED,
        ACTIVATE,
        ACTIVATIONSENT,
        ACTIVATING,
        ACTIVATED,
        ACTIVATIONFAILED,
        WAITINGFORSUBSCRIPTIONSTATUS,
        ACTIVATIONREQUIRED,
        WAITINGFORSUBSCRIBERDETAILS,
        FETCHEDSUBSCRIBERDETAILS,
        WAITINGFORENGCAPABILITIES,
        FETCHENGCAPABILITIES,
        LOGINSENT,
        LOGGINGIN,
        LOGGINED,
        LOGINFAILED,
        LOGOUTSENT,
        LOGGINGOUT,
        LOGGEDOUT,
        UNINITIALIZESENT,
        UNINITIALIZING,
        UNINITIALIZED,
        WAITINGFORTRACKAPPEVENTRESPONSE,
        TRACKAPPSUCCESSFULL,
        MAKECALL,
        ONCALL,
        ONIPA,
        WAITINGFORMAXADHOCGRPSIZE,
        FETCHMAXADHOCGRPSIZE,
        WAITINGFORWAKEUPTRIGGERRESPONSE,
        WAITINGFORSUBSCRIPTIONCONFIGURATIONRESPONSE,
        GETSUBSCRIPTIONCONFIGURATIONSUCCESSFUL,
    }

    /// <summary>
    /// Call progress, numbered from IDLE (0) to DISCONNECTED (4).
    /// </summary>
    public enum CCallStatus
    {
        IDLE,
        INPROGRESS,
        RINGING,
        CONNECTED,
        DISCONNECTED,
    }
}
