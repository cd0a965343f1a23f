/*
 * Accessory, device-state and call-state enums; many members are aliases sharing a value with an
 * earlier name.
 */
namespace DravaVel
{
    /// <summary>
    /// Enums used in Dispatcher
    /// </summary>
    public enum AccessoryType
    {
        None,Mouse,Footpedal,Headset,JoyStick,
        eNone = None,
        MAIN = None,
        JOYSTICK = JoyStick,
    }

    public enum DeviceState
    {
        Pushed, Released, Plugged, UnPlugged,
        Occupied = Pushed,
        FloorReq = Pushed,
        Idle = Released,
        Detached = UnPlugged,
    }

    public enum CallState
    {
        /// <summary>
        /// SpeakerOn is 2; every other CallState alias maps to RELEASE (0) or TALK (1).
        /// </summary>
        RELEASE, TALK,
        SpeakerOn,
        Idle = RELEASE,
        CALL_STATUS_NONE = RELEASE,
        CallConnected = TALK,
        Connected = TALK,
        ST_FLOOR_TAKEN = TALK,
    }
    
}
