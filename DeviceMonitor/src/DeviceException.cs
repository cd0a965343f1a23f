using System;

namespace CommonInterfaceInfrastructure
{
    /// <summary>
    /// A device call that failed, with its DeviceErrorCode.
    /// </summary>
    public class DeviceException : Exception
    {
        public DeviceException(DeviceErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public DeviceErrorCode ErrorCode { get; private set; }
    }
}
