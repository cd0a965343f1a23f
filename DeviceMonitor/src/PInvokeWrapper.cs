/*
 * Declares enums shared by the device monitor: severities for LogHelper log calls, registry
 * change-notify filter flags, and registry access masks whose WOW64 view flags are OR-ed into
 * RegOpenKeyEx's access argument.
 */
using System;
#pragma warning disable 414, 3021, 649

namespace DeviceMonitor
{
    public enum LogMesssageType
    {
        DEBUG = 0,
        INFO = 1,
        WARN = 2,
        ERROR = 3
    }

    [Flags]
    public enum RegChangeNotifyFilter
    {
        Key = 1,
        Attribute = 2,
        Value = 4,
        Security = 8
    }

    public enum RegSAM
    {
        QueryValue = 0x0001,
        SetValue = 0x0002,
        CreateSubKey = 0x0004,
        EnumerateSubKeys = 0x0008,
        Notify = 0x0010,
        CreateLink = 0x0020,
        WOW64_32Key = 0x0200,
        WOW64_64Key = 0x0100,
        WOW64_Res = 0x0300,
        Read = 0x00020019,
        Write = 0x00020006,
        Execute = 0x00020019,
        AllAccess = 0x000f003f
    }
}
