namespace CommonInterfaceInfrastructure
{
    public enum DeviceErrorCode
    {
        /// <summary>
        /// Codes count up from 3000, so Error is 3001 and NotFound is 3002.
        /// </summary>
        Success = 3000,
        Error ,
        NotFound ,
        FailedToOpen,
        FailedToClose,
        InvalidParam,
        NAudio,
        DirectX,
        USBMonitorError
    }
}
