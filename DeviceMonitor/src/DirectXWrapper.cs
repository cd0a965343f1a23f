/*
 * Builds a list of audio capture and render devices by pairing DirectSound devices, which carry a
 * driver GUID, with waveIn/waveOut devices, which carry a numeric wave ID. Each pair is then
 * tagged with a VID/PID string read through RegistryReroute. GetDevices does all the work under a
 * static lock: it gathers wave devices into a local list, matches DirectSound devices to them by
 * name prefix into a static staging list, then moves the staged entries into a static current
 * list. Both lists are static, so every instance shares them, and the lock keeps concurrent calls
 * from interleaving. Errors are logged and rethrown, with DirectX failures wrapped as
 * DeviceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.DirectX.DirectSound;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using CommonInterfaceInfrastructure;

namespace DeviceMonitor
{
    /// <summary>
    /// Holds no per-instance state; all device data lives in the static fields, and Dispose does
    /// nothing beyond suppressing finalization.
    /// </summary>
    class DirectXWrapper : IDisposable
    {
        /// <summary>
        /// Result of the last completed scan; GetDevices clears and refills it near the end of each
        /// call.
        /// </summary>
        private static List<AudioDeviceInfo> _currentDeviceInfoList = new List<AudioDeviceInfo>();
        /// <summary>
        /// Staging list filled while DirectSound devices are matched; IsDeviceExists checks it for
        /// duplicates, and it is emptied once its entries move to the current list.
        /// </summary>
        private static List<AudioDeviceInfo> _tempDeviceInfoList = new List<AudioDeviceInfo>();
        /// <summary>
        /// Static so the lock serializes GetDevices across all instances, in step with the static
        /// lists it guards.
        /// </summary>
        private static readonly object _objectLock = new object();

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Looks only at the staging list, so a device counts as a duplicate when the same GUID
        /// string and type were already added during the current scan. The same GUID may still
        /// appear once as capture and once as render.
        /// </summary>
        private bool IsDeviceExists(string devId, AudioDeviceType devType)
        {
            foreach (var devAudioInfo in _tempDeviceInfoList)
            {
                if (devAudioInfo.DeviceID == devId && devAudioInfo.DeviceType == devType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The caller gets a copy of the shared static list. The next call clears and
        /// refills the shared list under the lock.
        /// </summary>
        public List<AudioDeviceInfo> GetDevices()
        {
            lock (_objectLock)
            {
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> DirectXWrapper.GetDevices() --- ENTER::", false);
                try
                {
                    // Each call waits one second while holding the lock before enumerating, so
                    // concurrent callers queue behind it for at least that long.
                    Thread.Sleep(1000);
                    // Wave IDs are the enumeration indexes 0 to DeviceCount-1. Output devices are
                    // tagged render and input devices capture, so the same index can appear once
                    // under each type.
                    List<WaveDeviceInfo> allWaveDevice = new List<WaveDeviceInfo>();

                    LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> WaveOut Devices", false);
                    for (int index = 0; index < WaveOut.DeviceCount; index++)
                    {
                        allWaveDevice.Add(new WaveDeviceInfo(WaveOut.GetCapabilities(index).ProductName, index, AudioDeviceType.RenderDevice));
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, string.Format("DEVICE LOGS >>> AUDIO DEVICE LOG >>> WaveOut Device Device Name: {0} Device ID: {1} Device Type: {2}", WaveOut.GetCapabilities(index).ProductName, index, AudioDeviceType.RenderDevice), false);

                    }

                    LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> WaveIn Devices", false);
                    for (int index = 0; index < WaveIn.DeviceCount; index++)
                    {
                        allWaveDevice.Add(new WaveDeviceInfo(WaveIn.GetCapabilities(index).ProductName, index, AudioDeviceType.CaptureDevice));
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, string.Format("DEVICE LOGS >>> AUDIO DEVICE LOG >>> WaveIn Device Device Name: {0} Device ID: {1} Device Type: {2}", WaveIn.GetCapabilities(index).ProductName, index, AudioDeviceType.CaptureDevice), false);

                    }


                    CaptureDevicesCollection captureDevices = new CaptureDevicesCollection();
                    LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> DirectX Capture Devices", false);
                    foreach (DeviceInformation devInfo in captureDevices)
                    {
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, string.Format("DEVICE LOGS >>> AUDIO DEVICE LOG >>> DirectX Capture Device Device Name: {0} Device GUID: {1} Device Type: {2}", devInfo.Description, devInfo.DriverGuid, AudioDeviceType.CaptureDevice), false);

                        // A DirectSound device pairs with a wave capture device when either name
                        // is a prefix of the other, which tolerates shortened wave product names.
                        // For example, a wave name "Microphone (USB Audio Devic" matches the
                        // description "Microphone (USB Audio Device)". Only the first match in
                        // wave order is kept, so two wave devices sharing a prefix resolve to the
                        // lower index.
                        var matchWaveDevice = from WaveItem in allWaveDevice
                                              where WaveItem.DeviceType == AudioDeviceType.CaptureDevice && (devInfo.Description.StartsWith(WaveItem.DeviceName) || WaveItem.DeviceName.StartsWith(devInfo.Description))
                                              select new
                                              {
                                                  Guid = devInfo.DriverGuid,
                                                  DeviceName = devInfo.Description,
                                                  DeviceWaveId = WaveItem.WaveID,
                                                  DeviceType = WaveItem.DeviceType
                                              };

                        var cam = matchWaveDevice.FirstOrDefault();

                        // DirectSound devices with no matching wave device are left out of the
                        // result.
                        if (cam != null)
                        {
                            if (!IsDeviceExists(cam.Guid.ToString(), cam.DeviceType))
                            {
                                _tempDeviceInfoList.Add(new AudioDeviceInfo(cam.Guid.ToString(), cam.DeviceName, cam.DeviceWaveId, cam.DeviceType,string.Empty));
                            }
                            else
                            {
                                LogHelper.PostLoggerNotification(LogMesssageType.INFO, string.Format("DEVICE LOGS >>> AUDIO DEVICE LOG >>> DirectX Capture Device Error Device listed again Name: {0} Device GUID: {1} Device Type: {2}", devInfo.Description, devInfo.DriverGuid, AudioDeviceType.RenderDevice), false);
                            }
                        }
                    }

                    DevicesCollection renderDevices = new DevicesCollection();
                    foreach (DeviceInformation devInfo in renderDevices)
                    {
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, string.Format("DEVICE LOGS >>> AUDIO DEVICE LOG >>> DirectX Render Device Device Name: {0} Device GUID: {1} Device Type: {2}", devInfo.Description, devInfo.DriverGuid, AudioDeviceType.RenderDevice), false);
                        // Same two-way prefix matching as for capture devices, restricted to
                        // render wave devices.
                        var matchWaveDevice = from WaveItem in allWaveDevice
                                              where WaveItem.DeviceType == AudioDeviceType.RenderDevice && (devInfo.Description.StartsWith(WaveItem.DeviceName) || WaveItem.DeviceName.StartsWith(devInfo.Description))
                                              select new
                                              {
                                                  Guid = devInfo.DriverGuid,
                                                  DeviceName = devInfo.Description,
                                                  DeviceWaveId = WaveItem.WaveID,
                                                  DeviceType = WaveItem.DeviceType
                                              };

                        var cam = matchWaveDevice.FirstOrDefault();
                        if (cam != null)
                        {
                            if (!IsDeviceExists(cam.Guid.ToString(), cam.DeviceType))
                            {
                                _tempDeviceInfoList.Add(new AudioDeviceInfo(cam.Guid.ToString(), cam.DeviceName, cam.DeviceWaveId, cam.DeviceType,string.Empty));
                            }
                            else
                            {
                                LogHelper.PostLoggerNotification(LogMesssageType.INFO, string.Format("DEVICE LOGS >>> AUDIO DEVICE LOG >>> DirectX Render Device Error Device listed again Name: {0} Device GUID: {1} Device Type: {2}", devInfo.Description, devInfo.DriverGuid, AudioDeviceType.RenderDevice), false);
                            }
                        }

                    }

                    // The current list is emptied only after both DirectSound scans have
                    // completed, so an exception during enumeration leaves the previous result in
                    // place.
                    _currentDeviceInfoList.Clear();
                    foreach (var devAudioInfo in _tempDeviceInfoList)
                    {
                        // DeviceID holds the DirectSound driver GUID as a string, which selects
                        // the registry key used for the VID/PID lookup.
                        devAudioInfo.VID_PID = GetAudioDeviceVidPid(devAudioInfo.DeviceID.ToString(), devAudioInfo.DeviceType);
                        LogHelper.PostLoggerNotification(LogMesssageType.INFO, string.Format("DEVICE LOGS >>> AUDIO DEVICE LOG >>> LIST AFTER MAPPING WAVE TO DIRECTX Device Name: {0} Device GUID: {1} Device Type: {2} Priority ID: {3}", devAudioInfo.DeviceName, devAudioInfo.DeviceID, devAudioInfo.DeviceType, devAudioInfo.PriorityID), false);
                        _currentDeviceInfoList.Add(devAudioInfo);
                    }
                    // Emptying the staging list lets the next call's duplicate checks start from
                    // nothing.
                    _tempDeviceInfoList.Clear();
                }
                catch (Microsoft.DirectX.DirectXException ex)
                {
                    // DirectX failures are reported with the AUDIO_DEVICELIST_RETRIVAL_ERROR code
                    // and the original message; any other exception is logged and rethrown.
                    var deviceException = new DeviceException(DeviceErrorCode.AUDIO_DEVICELIST_RETRIVAL_ERROR, ex.Message);
                    LogHelper.PostLoggerNotification(LogMesssageType.ERROR, deviceException.Message, true);
                    throw deviceException;
                }
                catch (Exception ex)
                {
                    LogHelper.PostLoggerNotification(LogMesssageType.ERROR, ex.Message, true);
                    throw ex;
                }
                LogHelper.PostLoggerNotification(LogMesssageType.INFO, "DEVICE LOGS >>> AUDIO DEVICE LOG >>> DirectXWrapper.GetDevices() --- EXIT::", false);
                return new List<AudioDeviceInfo>(_currentDeviceInfoList);
            }
        }

        /// <summary>
        /// Builds the MMDevices key under the Capture branch for capture devices and the Render
        /// branch for every other type, with the GUID wrapped in braces. A GUID g of type render
        /// gives SOFTWARE\Microsoft\Windows\CurrentVersion\MMDevices\Audio\Render\{g}\Properties;
        /// reading the value is left to RegistryReroute.
        /// </summary>
        private string GetAudioDeviceVidPid(string guid, AudioDeviceType devType)
        {
            string vidPid = "";
            string path;
            if (devType == AudioDeviceType.CaptureDevice)
                path = string.Format("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\MMDevices\\Audio\\Capture\\{{{0}}}\\Properties", guid);
            else
                path = string.Format("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\MMDevices\\Audio\\Render\\{{{0}}}\\Properties", guid);
            vidPid = RegistryReroute.GetAudioDeviceVidPid(path);
            return vidPid;
        }
    }
}
