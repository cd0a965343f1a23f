/*
 * Sends log lines to a dispatcher logging queue. Each message is labelled "Log", carries the
 * numeric LogMesssageType in AppSpecific, and has a body prefixed with "DEVICELAYER", a tab and a
 * component tag. The queue wrapper is created in the static constructor and can be replaced by
 * InitializeLogger, and all posts go through that single static field. GetDeviceInfoForLog formats
 * audio and HID device lists into one string for such messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DispatcherShared;
using Dispatcher_Queue;
using CommonInterfaceInfrastructure;

namespace DeviceMonitor
{
    public static class LogHelper
    {
        /// <summary>
        /// Shared by every caller, so replacing it in InitializeLogger changes the target for all
        /// later posts.
        /// </summary>
        private static Disp_QueueWrapper _logSenderWrapper;
        static LogHelper()
        {
            _logSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.LOGGING_QUEUE), false);
        }

        public static void InitializeLogger()
        {
            _logSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.LOGGING_QUEUE), false);
        }

        public static void PostLoggerNotification(LogMesssageType MsgType, string strLogMessage, bool isPTT = false)
        {
            try
            {
                Disp_QueueMessage logNotificationMessage = new Disp_QueueMessage();
                logNotificationMessage.QueueMessageFormat.Label = "Log";
                logNotificationMessage.QueueMessageFormat.AppSpecific = (int)MsgType;
                // isPTT selects the PTT component tag instead of the audio tag, and the message
                // text follows the tag directly with no separator.
                if (isPTT)
                {
                    logNotificationMessage.QueueMessageFormat.Body = "DEVICELAYER" + "\t" + ">>>>>> PTT DEVICE COMPONENT >>>>>>" + strLogMessage;
                }
                else
                {
                    logNotificationMessage.QueueMessageFormat.Body = "DEVICELAYER" + "\t" + ">>>>>> AUDIO DEVICE COMPONENT >>>>>>" + strLogMessage;
                }
                _logSenderWrapper.SendMessage(logNotificationMessage);
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Entries are appended back to back with no separator between devices. Items that are
        /// neither AudioDeviceInfo nor HIDDeviceInfo are skipped, and an empty list gives an empty
        /// string.
        /// </summary>
        public static string GetDeviceInfoForLog<T>(List<T> deviceInfoList)
        {
            StringBuilder completeString = new StringBuilder();
            foreach (T devInfo in deviceInfoList)
            {
                if (devInfo is AudioDeviceInfo)
                {
                    AudioDeviceInfo tempAudioInfoModel = devInfo as AudioDeviceInfo;
                    completeString.Append("Device ID - " + tempAudioInfoModel.DeviceID + " : " + "Device Name - " + tempAudioInfoModel.DeviceName + " : " +
                            "Device Type - " + tempAudioInfoModel.DeviceType.ToString() + " : " + "Device Priority ID - " + tempAudioInfoModel.PriorityID.ToString() + " : " +
                            "Device Status - " + tempAudioInfoModel.Status.ToString());

                }
                else if (devInfo is HIDDeviceInfo)
                {
                    HIDDeviceInfo tempHIDInfoModel = devInfo as HIDDeviceInfo;
                    completeString.Append("Device Name - " + tempHIDInfoModel.DeviceName + " : " + "Manufacturer - " + tempHIDInfoModel.Manufacturer + " : " +
                        "Product ID - " + tempHIDInfoModel.ProductID + " : " + "Vendor ID - " + tempHIDInfoModel.VendorID + " : " + "Device Type - " + tempHIDInfoModel.DeviceType.ToString() + " : " +
                        "Device Seriel Number - " + tempHIDInfoModel.SerialNumber + " : " + "Device Status - " + tempHIDInfoModel.DeviceStatus.ToString());
                }
            }
            return completeString.ToString();
        }
    }
}
