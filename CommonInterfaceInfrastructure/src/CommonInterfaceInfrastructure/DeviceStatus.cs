/*
 * Device and button states with fixed values 0 to 5; the other names are aliases, and Change
 * equals NoChange.
 */
namespace CommonInterfaceInfrastructure
{
    public enum DeviceStatus
    {
        None = 0,
        NoChange = 1,
        Connected = 2,
        Removed = 3,
        ButtonDown = 4,
        ButtonUp = 5,
        Change = NoChange,
        Add = Connected,
        Added = Connected,
        Attached = Connected,
        NewlyConnected = Connected,
        Remove = Removed,
    }
}
