/*
 * Device result codes; the USB monitor success names alias Success and the list retrieval error
 * aliases Error.
 */
namespace CommonInterfaceInfrastructure
{
    public enum DeviceErrorCode
    {
        Success = 3000,
        /// <summary>
        /// Members without a value count up from 3000, so Error is 3001, NotFound 3002 and so on.
        /// </summary>
        Error ,
        NotFound ,
        FailedToOpen,
        FailedToClose,
        InvalidParam,
        NAudio,
        DirectX,
        USBMonitorError,
        SUCCESS_USB_MONITOR = Success,
        SUCCESS_USB_MONITOR_STOP = Success,
        AUDIO_DEVICELIST_RETRIVAL_ERROR = Error,
    }
}
