/*
 * Sends the audio device selection (microphone and speaker names, IDs and GUIDs) to transport as a
 * serialized set-audio-device request, and consumes the matching XML response. HandleMessages runs
 * either path only when PreConditionCheck passes, which requires the generic handler's
 * IsRegAllSuccess flag, so nothing is processed before the register-all success notification. A
 * request stores a CTransactionTask under its generated transaction ID in a private map, and the
 * response handler removes the entry for the ID in its header. HandleMessages returns 0 when the
 * precondition passes and -1 when it fails or an exception reaches its catch.
 */
using System;
using System.Collections.Generic;
using System.Messaging;
using ModuleLoader;
using XMLParser;
using EngineLayerDLL;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    public class DeviceHandler : CHandler
    {
        CEngineLayer _engineLayer;
        /// <summary>
        /// Keys are transaction IDs as decimal strings; this map is separate from the generic
        /// handler's, so responses here match only requests sent from this class.
        /// </summary>
        Dictionary<string, CTransactionTask> _mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
        public DeviceHandler(CEngineLayer engineLayer)
        {
            try
            {
                _engineLayer = engineLayer;
            }
            catch (Exception genErr)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(genErr.Message, genErr, FormDisplayType.FastRefreshOnTouch);
            }
        }
        /// <summary>
        /// Does no work and always returns 0; all setup happens in the constructor.
        /// </summary>
        public int InitializeDeviceHandler()
        {
            return 0;
        }
        public override int HandleMessages(Command nCommand, ref CMessage deviceInfo)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG,"","ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (PreConditionCheck() == 0)
                {
                    if (nCommand == Command.ECMD_SET_DEVICE_INFO_REQ)
                    {
                        // The as cast yields null for another message type; the request handler
                        // then throws on the null request inside its own try and logs it.
                        DeviceEngineLayerRequest _deviceEngineLayerReq = deviceInfo as DeviceEngineLayerRequest;
                        HandleSetDeviceInfoReq(_deviceEngineLayerReq);
                    }
                    else if (nCommand == Command.ECMD_SET_DEVICE_INFO_RESP)
                    {
                        // A null result here throws in this method and is caught below, which
                        // makes the method return -1.
                        CEngineLayerMessage _msg = deviceInfo as CEngineLayerMessage;
                        HandleSetDeviceInfoResp(_msg.m_strMessage);
                    }

                    // Returns 0 even for commands other than the two device ones, as long as the
                    // precondition passed.
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return 0;
                }
            }
            catch (Exception genErr)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, genErr.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(genErr.Message, genErr, FormDisplayType.FastRefreshOnTouch);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return -1;
        }
        /// <summary>
        /// Returns 0 only after the generic handler has seen register-all success; otherwise, or if
        /// reading the flag throws, it returns -1.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                if (_engineLayer.m_tGenericHandler.IsRegAllSuccess)
                {
                    return 0;
                }
            }
            catch (Exception genErr)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, genErr.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(genErr.Message, genErr, FormDisplayType.FastRefreshOnTouch);
            }
            return -1;
        }
        private Command HandleSetDeviceInfoReq(DeviceEngineLayerRequest deviceEngineLayerRequest)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Declared before the try so the catch can log its transaction ID, which is still null
            // if the failure happens before the ID is assigned.
            DeviceInfoParams tSetDeviceInfoReqParams = new DeviceInfoParams();
            try
            {
                tSetDeviceInfoReqParams.m_strEvent = "set_audio_device_req";
                // The ID is generated once and used both as the string map key and as the numeric
                // ID for the audit record and the transport call.
                long deviceTransID = _engineLayer.GenerateId();
                tSetDeviceInfoReqParams.m_strTxnId = Convert.ToString(deviceTransID);
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, tSetDeviceInfoReqParams.m_strTxnId, "Request to Set the Device Info");
                _engineLayer.postAuditMessage("AUDIODEVICEINFO", "REQUEST TO SET AUDIO DEVICE INFO.", deviceTransID, "");

                CTransactionTask tTransTask = new CTransactionTask();
                tTransTask.m_nTransactionTask = Command.ECMD_SET_DEVICE_INFO_REQ;
                // Stored before sending so the response handler can find it. For example, ID 1234
                // is stored under "1234", and a response whose header TransactionID is "1234"
                // removes it.
                _mapOfTransactionIDtoTask[tSetDeviceInfoReqParams.m_strTxnId] = tTransTask;

                tSetDeviceInfoReqParams.MICDeviceName = deviceEngineLayerRequest.MICDeviceName;
                tSetDeviceInfoReqParams.MICDeviceID = deviceEngineLayerRequest.MICDeviceID;
                tSetDeviceInfoReqParams.MICDeviceGUID = deviceEngineLayerRequest.MICDeviceGUID;           

                tSetDeviceInfoReqParams.SpeakerDeviceName = deviceEngineLayerRequest.SpeakerDeviceName;
                tSetDeviceInfoReqParams.SpeakerDeviceID = deviceEngineLayerRequest.SpeakerDeviceID;
                tSetDeviceInfoReqParams.SpeakerDeviceGUID = deviceEngineLayerRequest.SpeakerDeviceGUID;

                byte[] setDeviceReqBody = _engineLayer.m_DispatchXMLEncoderSerializer.SerilaizeSetDeviceInfoReqMessage(tSetDeviceInfoReqParams);
                // Writes the serialized body to the console as dash-separated hexadecimal bytes.
                System.Console.WriteLine(BitConverter.ToString(setDeviceReqBody));
                _engineLayer.postTransportNotification(Command.ECMD_SET_DEVICE_INFO_REQ, setDeviceReqBody, deviceTransID);
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, tSetDeviceInfoReqParams.m_strTxnId, "REQUEST TO SET AUDIO DEVICE INFO. SENT TO TRANSPORT LAYER.");
            }
            catch (Exception genErr)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFO, tSetDeviceInfoReqParams.m_strTxnId, "REQUEST TO WAKEUP TRIGGER. FAILED:" + genErr.ToString());
            } 

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }
        /// <summary>
        /// Logs and audits the status, then removes the pending task for the transaction ID in the
        /// header. A non-numeric ID makes Convert.ToInt64 throw before the lookup, and an ID not in
        /// the map makes the indexer throw KeyNotFoundException; in both cases the catch logs the
        /// error.
        /// </summary>
        private Command HandleSetDeviceInfoResp(string msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                SetDeviceInfoResp tSetDeviceResp = _engineLayer.m_DispatchXMLDecoder.Deserialize<SetDeviceInfoResp>(msgBody);
                string tID = tSetDeviceResp._header.TransactionID;

                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG, tID, "RECEIVED RESPONSE OF SET DEVICE INFO WITH DESCRIPTION: " + tSetDeviceResp._setDeviceInfoRespBody._status._description);
                _engineLayer.postAuditMessage("AUDIODEVICEINFO", "SET DEVICE INFO RESPONSE Code:" + tSetDeviceResp._setDeviceInfoRespBody._status._code, Convert.ToInt64(tID), "");
                CTransactionTask tTransTask = _mapOfTransactionIDtoTask[tID];
                if (tTransTask != null)
                {
                    _mapOfTransactionIDtoTask.Remove(tID);
                    // The entry is removed for every status code; the "200" case takes no further
                    // action.
                    switch (tSetDeviceResp._setDeviceInfoRespBody._status._code)
                    {
                        case "200":
                            break;
                    }
                }
            }
            catch (Exception genErr)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERROR, "", genErr.ToString());
            }

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }
    }   // End of DeviceHandler
}   // End of namespace EngineLayerDLL
