/*
 * Declares four enums with explicit values; MonitorGroupCampStatus starts at 1, so its default
 * value 0 has no named member.
 */
namespace DispatcherUI
{
    public enum CommandPriority
    {
        Low = 0,
        High = 1,
    }

    public enum ControlState
    {
        GroupAdded = 0,
        GroupDeleted = 1,
        GroupIdle = 2,
        ActiveSession = 3,
        InCall = 4,
        InvalidGroup = 5,
        GroupRenamed = 6,
        CallEnded = 7,
        GroupDeleteFromServer = 8,
        UpdatePriority = 9,
    }

    public enum MediaStatus
    {
        Success = 0,
        Failure = 1,
    }

    public enum MonitorGroupCampStatus
    {
        LedCampOff = 1,
        LedCamped = 2,
        LedCampHold = 3,
    }
}
