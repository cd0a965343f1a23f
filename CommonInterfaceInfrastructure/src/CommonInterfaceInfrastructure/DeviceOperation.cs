/*
 * Device operation kinds; Initialize is 0, so a default DeviceOperation value means Initialize.
 */
namespace CommonInterfaceInfrastructure
{
    public enum DeviceOperation
    {
        Initialize,
        None,
        Add,
        REMOVED,
        Regular,
    }
}
