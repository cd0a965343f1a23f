/*
 * Turns request parameter objects into XML documents and wraps each one in a binary
 * type-length-value frame for the dispatcher. Each request-specific method fills a request object
 * with version "1.0", the caller's event and transaction ID and any body fields. It then
 * serializes the object as indented UTF-8 XML with no byte-order mark into the shared
 * m_MemoryStream field and passes that field through GetTLVMessage and ToByteArray. ToByteArray
 * writes the frame header and payload, and ReverseBytes reorders four header bytes. The generic
 * Seralize<T> keeps its stream in locals and frames it through GenerateTLVMessage instead. Because
 * the serializer, stream and encoding fields are shared, calls on one instance have to run one at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using ModuleLoader;
using Dispatcher_Queue;
using DispatcherShared;

namespace XMLParser
{
    public class CDispatchXMLEncoderSerializer
    {
        /// <summary>
        /// Replaced by a new serializer for the request's runtime type on every request-specific
        /// call, so it never carries a mapping from one call into the next.
        /// </summary>
        private System.Xml.Serialization.XmlSerializer m_Serializer;

        /// <summary>
        /// Holds the XML written by the latest request-specific call. GetTLVMessage takes its bytes
        /// from this field, so it has to be assigned just before that call, and no other call may
        /// replace it in between.
        /// </summary>
        private System.IO.MemoryStream m_MemoryStream;

        /// <summary>
        /// UTF-8 without a byte-order mark, recreated on every request-specific call, so no
        /// preamble bytes come before the XML in the frame payload.
        /// </summary>
        private System.Text.UTF8Encoding m_EncodingFormat;

        /// <summary>
        /// Backing stream for the frame built in ToByteArray. It is disposed when ToByteArray
        /// returns, so it only holds usable data while that method runs.
        /// </summary>
        private System.IO.MemoryStream m_TLVMemoryStream;

        /// <summary>
        /// Writes the frame members into m_TLVMemoryStream. It is disposed together with that
        /// stream at the end of ToByteArray.
        /// </summary>
        private System.IO.BinaryWriter m_bwTLVBinaryWriter;

        private IModuleLoader m_intfModuleLoader;

        /// <summary>
        /// Maps the empty prefix to the empty namespace. Passing it to XmlSerializer.Serialize
        /// stops the serializer from adding its default xsi and xsd namespace declarations to the
        /// root element, so the XML holds only the request's own elements.
        /// </summary>
        private System.Xml.Serialization.XmlSerializerNamespaces _nameSpace;

        /// <summary>
        /// Sender for the messages built by postLoggertNotification. It is created once in the
        /// constructor and shared by every call on this instance.
        /// </summary>
        Disp_QueueWrapper _loggerSenderWrapper;


        public CDispatchXMLEncoderSerializer(IModuleLoader intfModuleLoader)
        {
            // These assignments restate the default null values. The serializer, stream and
            // encoding are created fresh by each serialize call, and the TLV stream and writer by
            // each ToByteArray call.
            m_Serializer = null;
            m_MemoryStream = null;
            m_EncodingFormat = null;
            m_TLVMemoryStream = null;
            m_bwTLVBinaryWriter = null;
            this.m_intfModuleLoader = intfModuleLoader;
            _nameSpace = new XmlSerializerNamespaces();
            _nameSpace.Add(string.Empty,string.Empty);
            // The wrapper is built for QueueType.LogQueue, so every ENTER and EXIT line from the
            // serialize methods is sent to the log queue. Both false flags are passed as they
            // stand.
            _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.LogQueue),false);
        }


        /// <summary>
        /// Generic path for any type XmlSerializer can handle. It keeps the serializer, stream and
        /// encoding in locals and frames through GenerateTLVMessage, so it leaves m_MemoryStream
        /// and the other per-call fields alone. It writes no ENTER or EXIT log lines, and the
        /// caller picks the Command that becomes the frame's type ID.
        /// </summary>
        public byte[] Seralize<T>(T response, Command command)
        {
            // A normal return always assigns this, and any exception is rethrown, so callers never
            // receive null.
            byte[] bBuffer = null;

            try
            {
                // The mapping comes from the declared type T. The request-specific methods instead
                // call GetType() on the object they build.
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                MemoryStream memoryStream = new MemoryStream();

                // The false argument suppresses the UTF-8 byte-order mark, so the payload has no
                // three-byte preamble before the XML.
                UTF8Encoding encodingFormat = new UTF8Encoding(false);
                XmlTextWriter textWriter = new XmlTextWriter(memoryStream, encodingFormat);
                textWriter.Formatting = Formatting.Indented;
                // Passing _nameSpace keeps the root element free of xsi and xsd declarations,
                // exactly as in the request-specific methods.
                serializer.Serialize(textWriter, response,_nameSpace);
                // BaseStream is the same MemoryStream that was handed to the writer, so this
                // reassignment does not change which buffer is framed next.
                memoryStream = (MemoryStream)textWriter.BaseStream;

                // GenerateTLVMessage copies the XML bytes into a CTLV with the command as type ID.
                // ToByteArray then lays out the header fields and the payload and applies
                // ReverseBytes.
                bBuffer = ToByteArray(GenerateTLVMessage(ref memoryStream, command));

            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace. Nothing is logged or cleaned up
                // on the way out.
                throw;
            }
            return bBuffer;

        }


        /// <summary>
        /// Builds the initialization request, the message with the most body fields. The header
        /// event and transaction ID are set first, then build information, device UA, manufacturer,
        /// model, UI and browser versions, culture name, auth key and machine serial number are
        /// copied one-to-one into tDispatcherSettings. Null strings are assigned as they are.
        /// </summary>
        public byte[] SerilaizeInitializationMessage(CInitializationParams initializationParams)
        {
            // The ENTER and EXIT text takes the class and method name from reflection at run time,
            // so a renamed method logs its new name without further edits.
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CInitialization initializationRequestInst = new CInitialization();
            // Every request-specific method stamps Version "1.0" on the root object before filling
            // in anything else.
            initializationRequestInst.Version = "1.0";
            initializationRequestInst.cHeader.Event = initializationParams.m_strEvent;
            initializationRequestInst.cHeader.TransactionID =initializationParams.m_strTxnId;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.buildInfo = initializationParams.m_strBuildInfo;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.deviceUA = initializationParams.m_strDeviceUA;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.manufacturer = initializationParams.m_strManufacturer;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.model =initializationParams.m_strModel;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.uiVersion =initializationParams.m_strUiVersion;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.IEVersion =initializationParams.m_strIEVersion;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.UICultureName =initializationParams.m_strUICultureCode;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.LCMSAuthKey = initializationParams.m_lcmsAuthKey;
            initializationRequestInst.cIntializationBody.tDispatcherSettings.MachineSerialNo =initializationParams.m_machineSerialNo;
            // Uses the object's runtime type for the mapping. All the request-specific methods
            // follow this pattern, so each message is serialized with its own class layout.
            m_Serializer = new XmlSerializer(initializationRequestInst.GetType());
            // A fresh stream goes into the shared field. GetTLVMessage reads that field on the
            // method's last line, so this assignment and that call must stay in this order, with
            // nothing between them writing to the field.
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            // Indented output adds line breaks and spaces to the XML. Those bytes count toward
            // DATASIZE and travel in the payload.
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, initializationRequestInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            // EXIT is logged before framing, so an exception from GetTLVMessage, ToByteArray or
            // ReverseBytes is raised after the EXIT line has already been queued.
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Command.InitializationRequest becomes the frame's type ID after GetTLVMessage casts
            // it to ushort.
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.InitializationRequest));
        }

        /// <summary>
        /// Same build, serialize and frame steps as the initialization request. The only body value
        /// is the activation key, placed in cDispatcherBody.activationkey.
        /// </summary>
        public byte[] SerilaizeActivationMessage(CActivationParams activationParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CActivation activationRequestInst = new CActivation();
            activationRequestInst.Version = "1.0";
            activationRequestInst.cHeader.Event = activationParams.m_strEvent;
            activationRequestInst.cHeader.TransactionID = activationParams.m_strTxnId;
            // The key string is copied unchanged. A null key is assigned as null, and nothing
            // checks it before serialization.
            activationRequestInst.cDispatcherBody.activationkey = activationParams.m_strActivationKey;
            m_Serializer = new XmlSerializer(activationRequestInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, activationRequestInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.ActivationReqeust));

        }

        /// <summary>
        /// The login request carries no body values. Only version, event and transaction ID are
        /// set, so any body in the XML is whatever the CLogin object already holds after
        /// construction.
        /// </summary>
        public byte[] SerilaizeLoginMessage(CLoginParams loginParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CLogin loginRequestInst = new CLogin();
            loginRequestInst.Version = "1.0";
            loginRequestInst.cHeader.Event = loginParams.m_strEvent;
            loginRequestInst.cHeader.TransactionID = loginParams.m_strTxnId;
            m_Serializer = new XmlSerializer(loginRequestInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, loginRequestInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.LoginRequest));
            
        }


        /// <summary>
        /// Header-only request, framed with Command.GetSubscriptionReq. Only Event and
        /// TransactionID are read from getSubscriptionParams.
        /// </summary>
        public byte[] SerilaizeGetSubscriptionReqMessage(CGetSubscriptionParams getSubscriptionParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CGetSubscriptionReq getSubscriptionReqInst = new CGetSubscriptionReq();
            getSubscriptionReqInst.Version = "1.0";
            getSubscriptionReqInst.cHeader.Event = getSubscriptionParams.m_strEvent;
            getSubscriptionReqInst.cHeader.TransactionID = getSubscriptionParams.m_strTxnId;
            m_Serializer = new XmlSerializer(getSubscriptionReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, getSubscriptionReqInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetSubscriptionReq));
        }

        /// <summary>
        /// Header-only request for subscriber details. Only Event and TransactionID are read from
        /// the parameter object, and the frame uses Command.GetSubscriberDetailsReq.
        /// </summary>
        public byte[] SerilaizeGetSubscriberDetailsReqMessage(CGetSubscriptionDetailsParams getSubscriptionDetailsParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CGetSubscriberDetailsReq getSubscriberDetailsReqInst = new CGetSubscriberDetailsReq();
            getSubscriberDetailsReqInst.Version = "1.0";
            getSubscriberDetailsReqInst.cHeader.Event = getSubscriptionDetailsParams.m_strEvent;
            getSubscriberDetailsReqInst.cHeader.TransactionID = getSubscriptionDetailsParams.m_strTxnId;
            m_Serializer = new XmlSerializer(getSubscriberDetailsReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, getSubscriberDetailsReqInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetSubscriberDetailsReq));
        }

        
        /// <summary>
        /// Builds an ODL request with Interval, Duration, a numeric MemberCount and one CTerm per
        /// terminating number. The header lives in headerMessage rather than cHeader for this
        /// request class.
        /// </summary>
        public byte[] SerilaizeODLReqMessage(CGetODLReqParams odlReqParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            ODLRequestSerialization odlReqInst = new ODLRequestSerialization();
            odlReqInst.Version = "1.0";
            odlReqInst.headerMessage.Event = odlReqParams.m_strEvent;
            odlReqInst.headerMessage.TransactionID = odlReqParams.m_strTxnId;
            // Interval and Duration are copied as they are, with no range check, so zero or
            // negative values reach the XML unchanged.
            odlReqInst.odlReqBody.Interval = odlReqParams.m_nInterval;
            odlReqInst.odlReqBody.Duration = odlReqParams.m_nDuration;
            // MemberCount and the array length come from the same Count, so they always agree. An
            // empty list gives MemberCount 0 and an empty tTERM array. A null list throws here,
            // after ENTER has been logged but before anything is serialized.
            odlReqInst.odlReqBody.MemberCount = odlReqParams.m_arrayTerminatingMDN.Count;
            odlReqInst.odlReqBody.tTERM = new CTerm[odlReqParams.m_arrayTerminatingMDN.Count];
            // Example: entries "1001" and "1002" give tTERM[0].MemberURI "1001" and
            // tTERM[1].MemberURI "1002". Only MemberURI is set, so MemberName keeps the value
            // CTerm has after construction.
            for (int Iter = 0; Iter < odlReqParams.m_arrayTerminatingMDN.Count; Iter++)
            {

                CTerm Term = new CTerm();
                // ToString turns each element into text, whatever type the list holds. A null
                // element throws at this line.
                Term.MemberURI = odlReqParams.m_arrayTerminatingMDN[Iter].ToString();
                // Terms are stored by index in list order, so the XML keeps the caller's ordering
                // of numbers.
                odlReqInst.odlReqBody.tTERM[Iter] = Term;                

            }
            m_Serializer = new XmlSerializer(odlReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, odlReqInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.ODLRequest));

        }

        /// <summary>
        /// Gets only the global ODL configuration: ODLGlobalConfig
        /// </summary>
        /// <param name="odlConfigReqParams"></param>
        /// <returns></returns>
        public byte[] SerilaizeODLConfigReqMessage(CGetODLConfigParams odlConfigReqParams)
        {
            // Only the header fields are set, through headerMessage, and the frame uses
            // Command.ODLCONFIGREQ. The parameter object supplies nothing beyond Event and
            // TransactionID.
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            GetODLConfigRequest configReqInst = new GetODLConfigRequest();
            configReqInst.Version = "1.0";
            configReqInst.headerMessage.Event = odlConfigReqParams.m_strEvent;
            configReqInst.headerMessage.TransactionID = odlConfigReqParams.m_strTxnId;
            m_Serializer = new XmlSerializer(configReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, configReqInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.ODLCONFIGREQ));

        }

        /// <summary>
        /// Header-only request framed as Command.GetEngineCapabilitiesRequest. It differs from the
        /// capabilities request below only in its request class and command.
        /// </summary>
        public byte[] SerilaizeGetEngCapabilitiesReqMessage(CGetEngCapabilitiesParams getEngCapabilitesParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CGetEngineCapabilitiesReq getEngineCapabilitiesReqInst = new CGetEngineCapabilitiesReq();
            getEngineCapabilitiesReqInst.Version = "1.0";
            getEngineCapabilitiesReqInst.cHeader.Event = getEngCapabilitesParams.m_strEvent;
            getEngineCapabilitiesReqInst.cHeader.TransactionID = getEngCapabilitesParams.m_strTxnId;

             m_Serializer = new XmlSerializer(getEngineCapabilitiesReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, getEngineCapabilitiesReqInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetEngineCapabilitiesRequest));
        }

        /// <summary>
        /// Header-only request framed as Command.GetCapabilitiesRequest. Only Event and
        /// TransactionID come from getCapabilitesParams.
        /// </summary>
        public byte[] SerilaizeGetCapabilitiesReqMessage(CGetCapabilitiesParams getCapabilitesParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CGetCapabilitiesReq getCapabilitiesReqInst = new CGetCapabilitiesReq();
            getCapabilitiesReqInst.Version = "1.0";
            getCapabilitiesReqInst.cHeader.Event = getCapabilitesParams.m_strEvent;
            getCapabilitiesReqInst.cHeader.TransactionID = getCapabilitesParams.m_strTxnId;

            m_Serializer = new XmlSerializer(getCapabilitiesReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, getCapabilitiesReqInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetCapabilitiesRequest));
        }


        /// <summary>
        /// Header-only contact request. No detail fields are read from tGetContactDetailsParams
        /// beyond Event and TransactionID, and the frame uses Command.GetContactReq.
        /// </summary>
        public byte[] SerializeGetContactsDetailsReqMessage(CGetContactDetailsParams tGetContactDetailsParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CGetContactReq getContactReqInst = new CGetContactReq();
            getContactReqInst.Version = "1.0";
            getContactReqInst.cHeader.Event = tGetContactDetailsParams.m_strEvent;
            getContactReqInst.cHeader.TransactionID = tGetContactDetailsParams.m_strTxnId;
            m_Serializer = new XmlSerializer(getContactReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, getContactReqInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetContactReq));
        }
        
        /// <summary>
        /// Header-only request framed as Command.GetMaxAdhocGrpSizeRequest.
        /// </summary>
        public byte[] SerilaizeGetMaxAdhocGrpSizeReqMessage(CGetMaxAdhocGrpSizeParams getMaxAdhocGrpSizeParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CMaxAdhocGrpSizeReq maxAdhocGrpSizereqInst = new CMaxAdhocGrpSizeReq();
            maxAdhocGrpSizereqInst.Version = "1.0";
            maxAdhocGrpSizereqInst.cHeader.Event = getMaxAdhocGrpSizeParams.m_strEvent;
            maxAdhocGrpSizereqInst.cHeader.TransactionID = getMaxAdhocGrpSizeParams.m_strTxnId;

            m_Serializer = new XmlSerializer(maxAdhocGrpSizereqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, maxAdhocGrpSizereqInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetMaxAdhocGrpSizeRequest));
        }

        /// <summary>
        /// Wakeup trigger request whose user action is fixed in code rather than taken from the
        /// parameters.
        /// </summary>
        public byte[] SerilaizeWakeupTriggerReqMessage(CWakeupTriggerParams wakeupTriggerParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CWakeupTriggerReq wakeupTriggerReqInst = new CWakeupTriggerReq();
            wakeupTriggerReqInst.Version = "1.0";
            wakeupTriggerReqInst.cHeader.Event = wakeupTriggerParams.m_strEvent;
            wakeupTriggerReqInst.cHeader.TransactionID = wakeupTriggerParams.m_strTxnId;
            // UiComponent and UiEvent are constants, not read from wakeupTriggerParams, so every
            // wakeup request reports the same component and event no matter who calls it.
            wakeupTriggerReqInst.cWakeupTriggerReqBody.cWakeupTriggerReqUserAction.UiComponent = "UI_CALLABLE_SCREEN";
            wakeupTriggerReqInst.cWakeupTriggerReqBody.cWakeupTriggerReqUserAction.UiEvent = "UI_IN_FOCUS";
            m_Serializer = new XmlSerializer(wakeupTriggerReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, wakeupTriggerReqInst,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.WakeupTriggerRequest));

        }


        /// <summary>
        /// Describes the speaker and the microphone: a name, a GUID and a device ID for each, read
        /// from property-style members of devicesInfoParam.
        /// </summary>
        public byte[] SerilaizeSetDeviceInfoReqMessage(DeviceInfoParams devicesInfoParam)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            SetDeviceInfoReq setDeviceInfoReqInst = new SetDeviceInfoReq();

            // This request class exposes underscore-prefixed members (_version, _header,
            // _deviceInfoBody) instead of Version and cHeader, so code copied from the other
            // methods has to be renamed before it works here.
            setDeviceInfoReqInst._version = "1.0";
            setDeviceInfoReqInst._header.Event = devicesInfoParam.m_strEvent;
            setDeviceInfoReqInst._header.TransactionID = devicesInfoParam.m_strTxnId ;
            // The speaker and microphone blocks are filled independently. Any value left null on
            // devicesInfoParam is assigned as null.
            setDeviceInfoReqInst._deviceInfoBody._deviceSpeakerInfo.Name =  devicesInfoParam.SpeakerDeviceName;
            setDeviceInfoReqInst._deviceInfoBody._deviceSpeakerInfo.Guid =  devicesInfoParam.SpeakerDeviceGUID;
            setDeviceInfoReqInst._deviceInfoBody._deviceSpeakerInfo.DeviceId =  devicesInfoParam.SpeakerDeviceID;
            setDeviceInfoReqInst._deviceInfoBody._deviceMicInfo.Name =  devicesInfoParam.MICDeviceName;
            setDeviceInfoReqInst._deviceInfoBody._deviceMicInfo.Guid = devicesInfoParam.MICDeviceGUID;
            setDeviceInfoReqInst._deviceInfoBody._deviceMicInfo.DeviceId = devicesInfoParam.MICDeviceID;
            
            m_Serializer = new XmlSerializer(setDeviceInfoReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;

            m_Serializer.Serialize(textWriter, setDeviceInfoReqInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.SETDEVICEINFOREQ));
        }

        /// <summary>
        /// Converts each CAudioTonesDetails into a Tone with string ID, Path and Play values, in
        /// list order, and sends them as one set-tones request.
        /// </summary>
        public byte[] SerilaizeSetTonesReqMessage(CAudioTonesReqParams requestParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            SetAudioTonesRequest setTonesRequest = new SetAudioTonesRequest();
            setTonesRequest.Version = "1.0";
            setTonesRequest.tHeader.Event = requestParams.m_strEvent;
            setTonesRequest.tHeader.TransactionID = requestParams.m_strTxnId;
            // The tones are collected in a List and converted once, because the body takes an
            // array. An empty ToneList gives an empty tones array. A null ToneList throws in the
            // foreach.
            List<Tone> toneList = new List<Tone>();
            foreach (CAudioTonesDetails tone in requestParams.ToneList)
            {
                Tone objTone = new Tone();
                // ID and Play are stored as their ToString text. For example, an integer ID 2
                // appears as "2" in the XML.
                objTone.ID = tone.ToneID.ToString();
                objTone.Path = tone.TonePath;
                objTone.Play = tone.Play.ToString();
                toneList.Add(objTone);
            }

            // The array is assigned only after the loop finishes, so a failure on one tone leaves
            // the request unserialized.
            setTonesRequest.setTonesRequestBody.tones = toneList.ToArray();
            m_Serializer = new XmlSerializer(setTonesRequest.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;

            m_Serializer.Serialize(textWriter, setTonesRequest,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.SETAUDIOTONESREQ));

        }

        /// <summary>
        /// Plays a single tone. The path comes from the separate tonePath argument, while
        /// requestParams supplies only the event and transaction ID.
        /// </summary>
        public byte[] SerilaizePlayTonesReqMessage(CParams requestParams, string tonePath)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            PlayAudioToneRequest playTonesRequest = new PlayAudioToneRequest();
            playTonesRequest.Version = "1.0";
           playTonesRequest._header.Event = requestParams.m_strEvent;
            playTonesRequest._header.TransactionID =requestParams.m_strTxnId;
           // Only Path is set on the tone, so any other tone members keep the values they have
           // after construction.
           playTonesRequest._playAudioToneBody._tone.Path =tonePath;

            m_Serializer = new XmlSerializer(playTonesRequest.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;

           m_Serializer.Serialize(textWriter, playTonesRequest, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.PLAYAUDIOTONEREQ));

        }

        /// <summary>
        /// Carries the requested log level string in tDispatcherBody.Level and is framed as
        /// Command.DYNAMICLOGLEVELCHANGE.
        /// </summary>
        public byte[] SerilaizeLogLevelReqMessage(CLogLevelChangeParams logLevelChangeParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CLogLevelChangeReq logLevelChangeReqInst = new CLogLevelChangeReq();
            logLevelChangeReqInst.Version = "1.0";
            logLevelChangeReqInst.tHeader.Event = logLevelChangeParams.m_strEvent;
            logLevelChangeReqInst.tHeader.TransactionID = logLevelChangeParams.m_strTxnId;
            // The level string is passed through unchecked. Whatever text the caller supplies is
            // what the receiver gets.
            logLevelChangeReqInst.tDispatcherBody.Level = logLevelChangeParams.m_strLogLevel;

            m_Serializer = new XmlSerializer(logLevelChangeReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;

            m_Serializer.Serialize(textWriter, logLevelChangeReqInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.DYNAMICLOGLEVELCHANGE));
        }
        /// <summary>
        /// Header-only group information request, framed as Command.GetGroupInfoReq.
        /// </summary>
        public byte[] SerializeGetGroupInfoReq(CGetGroupInfoInitParams tGetGroupInfoInitParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CGetGroupInfo getGroupInfoReqInst = new CGetGroupInfo();

            getGroupInfoReqInst.Version = "1.0";
            getGroupInfoReqInst.tHeader.Event = tGetGroupInfoInitParams.m_strEvent;
            getGroupInfoReqInst.tHeader.TransactionID = tGetGroupInfoInitParams.m_strTxnId;

            m_Serializer = new XmlSerializer(getGroupInfoReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, getGroupInfoReqInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetGroupInfoReq));
        }

        /// <summary>
        /// Same header fields as the group information request, plus the group ID in the
        /// member-info body, framed as Command.GetGroupMemberInfoReq.
        /// </summary>
        public byte[] SerializeGetGroupMemberInfoReq(CGetGroupMemberInfoInitParams tGetGroupInfoInitParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CGetGroupMemberInfo getGroupMemberInfoReqInst = new CGetGroupMemberInfo();

            getGroupMemberInfoReqInst.Version = "1.0";
            getGroupMemberInfoReqInst.tHeader.Event = tGetGroupInfoInitParams.m_strEvent;
            getGroupMemberInfoReqInst.tHeader.TransactionID = tGetGroupInfoInitParams.m_strTxnId;
            // m_strGroupID is copied unchanged into tGroupMemberInfo.GroupID, so the group ID
            // passes through as the caller gave it.
            getGroupMemberInfoReqInst.tGetGroupMemberInfoReqBody.tGroupMemberInfo.GroupID = tGetGroupInfoInitParams.m_strGroupID;
            m_Serializer = new XmlSerializer(getGroupMemberInfoReqInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, getGroupMemberInfoReqInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GetGroupMemberInfoReq));
        }

        /// <summary>
        /// Header-only app event tracking request, framed as Command.TrackAppEvent. No event
        /// details are read from the parameter object.
        /// </summary>
        public byte[] SerializeAppTrackReq(CTrackAppEventInitParams tTrackAppEventInitParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CTrackAppEvent trackAppEventInst = new CTrackAppEvent();
            trackAppEventInst.Version = "1.0";
            trackAppEventInst.tHeader.Event = tTrackAppEventInitParams.m_strEvent;
            trackAppEventInst.tHeader.TransactionID = tTrackAppEventInitParams.m_strTxnId;

            m_Serializer = new XmlSerializer(trackAppEventInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, trackAppEventInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.TrackAppEvent));

        }

        /// <summary>
        /// Header-only subscriber configuration request, framed as
        /// Command.SubscriberConfigurationRequest.
        /// </summary>
        public byte[] SerializeSuscriberConfigurationReq(SubscriberConfigurationParams subscriberConfigurationParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            SubscriberConigurationRequest subscriberConigurationRequestInst = new SubscriberConigurationRequest();


            subscriberConigurationRequestInst.Version = "1.0";
            subscriberConigurationRequestInst.tHeader.Event = subscriberConfigurationParams.m_strEvent;
            subscriberConigurationRequestInst.tHeader.TransactionID = subscriberConfigurationParams.m_strTxnId;

            m_Serializer = new XmlSerializer(subscriberConigurationRequestInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, subscriberConigurationRequestInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.SubscriberConfigurationRequest));
        }

        /// <summary>
        /// Header-only logout request, set through cHeader, framed as Command.LOGOUT.
        /// </summary>
        public byte[] SerializeLogOutMessage(CLogoutParams tLogoutParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CLogOutRequest logOutRequestInst = new CLogOutRequest();


            logOutRequestInst.Version = "1.0";
            logOutRequestInst.cHeader.Event = tLogoutParams.m_strEvent;
            logOutRequestInst.cHeader.TransactionID = tLogoutParams.m_strTxnId;
            m_Serializer = new XmlSerializer(logOutRequestInst.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, logOutRequestInst, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.LOGOUT));
        }
       
        /// <summary>
        /// Sends the caller's own presence status and is framed as
        /// Command.SelfPresenceChangeRequest.
        /// </summary>
        public byte[] SerializeSelfPresenceMessage(CSelfPresenceChangeReqParams tSelfPresence)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CSelfPresenceChangeRequest selfPresenceRequest = new CSelfPresenceChangeRequest();
            selfPresenceRequest.Version = "1.0";
            selfPresenceRequest.tHeader.Event = tSelfPresence.m_strEvent;
            selfPresenceRequest.tHeader.TransactionID = tSelfPresence.m_strTxnId;
            // The status string goes two levels deep, into
            // tDispatcherBody.tDispatcherContent.Presence, and passes through unchecked.
            selfPresenceRequest.tDispatcherBody.tDispatcherContent.Presence = tSelfPresence.m_strPresenceStatus;
            m_Serializer = new XmlSerializer(selfPresenceRequest.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, selfPresenceRequest,this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.SelfPresenceChangeRequest));
        }

        /// <summary>
        /// Header-only uninitialize request, framed as Command.UNINITIALIZE.
        /// </summary>
        public byte[] SerializeUninitializeRequest(CUninitializeReqParams tUninitializeRequestParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CUninitializeRequest uninitiliazeRequest = new CUninitializeRequest();

            uninitiliazeRequest.Version = "1.0";
            uninitiliazeRequest.tHeader.Event = tUninitializeRequestParams.m_strEvent;
            uninitiliazeRequest.tHeader.TransactionID = tUninitializeRequestParams.m_strTxnId;
            m_Serializer = new XmlSerializer(uninitiliazeRequest.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, uninitiliazeRequest, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.UNINITIALIZE));
        }

        /// <summary>
        /// Single target. m_strName becomes MemberName and m_strMDN becomes MemberURI in the term
        /// details, and the frame uses Command.SENDIPA.
        /// </summary>
        public byte[] SerializeIPARequest(CIPAReqParams tIPARequestParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CIPARequest iPARequestParams = new CIPARequest();

            iPARequestParams.Version = "1.0";
            iPARequestParams.tHeader.Event = tIPARequestParams.m_strEvent;
            iPARequestParams.tHeader.TransactionID = tIPARequestParams.m_strTxnId;
            iPARequestParams.tIPARequestBody.tIPARequestTermContent.tIPARequestTermDetails.MemberName = tIPARequestParams.m_strName;
            iPARequestParams.tIPARequestBody.tIPARequestTermContent.tIPARequestTermDetails.MemberURI = tIPARequestParams.m_strMDN;
            m_Serializer = new XmlSerializer(iPARequestParams.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, iPARequestParams, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.SENDIPA));
        }

        /// <summary>
        /// One-to-one call request with a fixed call type, a member count of "1" and a one-element
        /// tTERM array that carries both the name and the URI of the callee.
        /// </summary>
        public byte[] SerializeOneToOneMakeCallReq(CMakeCallParams tMakeCallParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CMakeCallReq oneToOnemakeCallReq = new CMakeCallReq();
            oneToOnemakeCallReq.Version = "1.0";
            oneToOnemakeCallReq.tHeader.Event = tMakeCallParams.m_strEvent;
            oneToOnemakeCallReq.tHeader.TransactionID = tMakeCallParams.m_strTxnId;
            oneToOnemakeCallReq.tMakeCallBody.tMakeCallContents.CallType = "ONE_TO_ONE_PRIVATE";
            // MemberCount is text in this request class, unlike the numeric MemberCount of the ODL
            // request. It is hard-set to "1" to match the single CTerm below.
            oneToOnemakeCallReq.tMakeCallBody.tMakeCallContents.MemberCount = "1";
            oneToOnemakeCallReq.tMakeCallBody.tMakeCallContents.tTERM = new CTerm[1];
            CTerm tTermInst = new CTerm();
            tTermInst.MemberName = tMakeCallParams.m_strName;
            tTermInst.MemberURI = tMakeCallParams.m_strMDN;
            // Index 0 is the only slot, because the array above is created with length 1.
            oneToOnemakeCallReq.tMakeCallBody.tMakeCallContents.tTERM[0] = tTermInst;
            m_Serializer = new XmlSerializer(oneToOnemakeCallReq.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, oneToOnemakeCallReq, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Uses the same Command.StartCallRequest as SerializeAdhocCallReq. The two frames
            // differ only in the XML: the CallType, the member count and the term list.
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.StartCallRequest));
        }

        /// <summary>
        /// Ad hoc group call request with one CTerm per terminating number and MemberCount written
        /// as the list count's text.
        /// </summary>
        public byte[] SerializeAdhocCallReq(CMakeCallParams tMakeCallParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CMakeCallReq adhocCallReq = new CMakeCallReq();
            adhocCallReq.Version = "1.0";
            adhocCallReq.tHeader.Event = tMakeCallParams.m_strEvent;
            adhocCallReq.tHeader.TransactionID = tMakeCallParams.m_strTxnId;
            adhocCallReq.tMakeCallBody.tMakeCallContents.CallType = "ADHOC_GROUP";
            // Example: three numbers give MemberCount "3" and a tTERM array of length 3. An empty
            // list gives "0" and an empty array, and a null list throws before serialization.
            adhocCallReq.tMakeCallBody.tMakeCallContents.MemberCount = tMakeCallParams.m_arrayTerminatingMDN.Count.ToString();
            adhocCallReq.tMakeCallBody.tMakeCallContents.tTERM = new CTerm[tMakeCallParams.m_arrayTerminatingMDN.Count];
            for (int Iter = 0; Iter < tMakeCallParams.m_arrayTerminatingMDN.Count; Iter++)
            {
                CTerm Term = new CTerm();
                // Only MemberURI is filled. Unlike the one-to-one call, no MemberName is sent for
                // ad hoc members, and a null element throws on ToString.
                Term.MemberURI = tMakeCallParams.m_arrayTerminatingMDN[Iter].ToString();
                adhocCallReq.tMakeCallBody.tMakeCallContents.tTERM[Iter] = Term;
            }
            m_Serializer = new XmlSerializer(adhocCallReq.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, adhocCallReq, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.StartCallRequest));
        
        }
        /// <summary>
        /// Pre-arranged group call, identified by group ID and display name. It uses
        /// CMakeGroupCallReq rather than CMakeCallReq and is framed as Command.GroupCallReq.
        /// </summary>
        public byte[] SerailizeGroupCallReq(CMakeCallParams tMakeCallParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CMakeGroupCallReq groupCallReq = new CMakeGroupCallReq();
            groupCallReq.Version = "1.0";
            groupCallReq.tHeader.Event = tMakeCallParams.m_strEvent;
            groupCallReq.tHeader.TransactionID = tMakeCallParams.m_strTxnId;
            // A new CGroupTerm is created here so that GroupID can be written to it two lines
            // later. This line has to stay above that assignment.
            groupCallReq.tMakeCallBody.tMakeCallContents.tGroupContents = new CGroupTerm();
            groupCallReq.tMakeCallBody.tMakeCallContents.CallType = "PRE_ARRANGED_GROUP";
            groupCallReq.tMakeCallBody.tMakeCallContents.tGroupContents.GroupID = tMakeCallParams.m_strGroupID;
            // The display name is read from the GroupDisplayName member, not from an m_-prefixed
            // field like the other values.
            groupCallReq.tMakeCallBody.tMakeCallContents.GroupDisplayName = tMakeCallParams.GroupDisplayName;
            m_Serializer = new XmlSerializer(groupCallReq.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, groupCallReq, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.GroupCallReq));
        }
        /// <summary>
        /// Ends the call
        /// </summary>
        /// <param name="tEndCallParams"></param>
        /// <returns></returns>
        public byte[] SerializeEndCall(CEndCallParams tEndCallParams)
        {
            // Identifies the call to end through m_strCallID in tEndCallDetails.ID and is framed
            // as Command.ENDCALL.
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CEndCall endCallReq = new CEndCall();
            endCallReq.Version = "1.0";
            endCallReq.tHeader.Event = tEndCallParams.m_strEvent;
            endCallReq.tHeader.TransactionID = tEndCallParams.m_strTxnId;
            endCallReq.tEndCallBody.tEndCallDetails.ID = tEndCallParams.m_strCallID;
            m_Serializer = new XmlSerializer(endCallReq.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, endCallReq, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.ENDCALL));
        }

        /// <summary>
        /// Start-recording request. The call ID and key identify the call, while FULLSESSIONRECORD
        /// and RecordingPath describe the recording, and the frame uses Command.RECORDCALL.
        /// </summary>
        public byte[] SerailizeRecordingReq(CRecordingParams tRecordingParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CStartRecording recordReq = new CStartRecording();
            recordReq.Version = "1.0";
            recordReq.tHeader.Event = tRecordingParams.m_strEvent;
            recordReq.tHeader.TransactionID = tRecordingParams.m_strTxnId;
            recordReq.tStartRecordBody.tStartRecCallDetails.ID = tRecordingParams.m_strCallID;
            recordReq.tStartRecordBody.tStartRecCallDetails.KEY = tRecordingParams.m_strKey;
            // m_nFullRecording is written as its string form, so a value of 1 appears as "1" in
            // the XML.
            recordReq.tStartRecordBody.tStartRecDetails.FULLSESSIONRECORD = tRecordingParams.m_nFullRecording.ToString();
            recordReq.tStartRecordBody.tStartRecDetails.RecordingPath = tRecordingParams.m_strFullRecordingPath;
            m_Serializer = new XmlSerializer(recordReq.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, recordReq, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.RECORDCALL));
        }

        /// <summary>
        /// Floor release request for the call given by m_strCallID, framed as
        /// Command.ReleaseFloorReq.
        /// </summary>
        public byte[] SerailizeReleaseFloorReq(CReleaseFloorParams tReleaseFloorParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CReleaseFloor releaseFloorParams = new CReleaseFloor();
            releaseFloorParams.Version = "1.0";
            releaseFloorParams.tHeader.Event = tReleaseFloorParams.m_strEvent;
            releaseFloorParams.tHeader.TransactionID = tReleaseFloorParams.m_strTxnId;
            releaseFloorParams.tReleaseFloorBody.tReleaseFloorDetails.ID = tReleaseFloorParams.m_strCallID;
            m_Serializer = new XmlSerializer(releaseFloorParams.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, releaseFloorParams, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.ReleaseFloorReq));
        }

        /// <summary>
        /// Stop-recording request that reuses CRecordingParams but sends only the call ID and key.
        /// m_nFullRecording and the recording path are not read, and the frame uses
        /// Command.STOPRECORD.
        /// </summary>
        public byte[] SerailizeStopRecordReq(CRecordingParams tRecordingParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CStopRecording stopRecordParams = new CStopRecording();
            stopRecordParams.Version = "1.0";
            stopRecordParams.tHeader.Event = tRecordingParams.m_strEvent;
            stopRecordParams.tHeader.TransactionID = tRecordingParams.m_strTxnId;
            // Within the stop body the member is named tStartRecCallDetails, the same name as in
            // the start-recording body.
            stopRecordParams.tStopRecordBody.tStartRecCallDetails.ID = tRecordingParams.m_strCallID;
            stopRecordParams.tStopRecordBody.tStartRecCallDetails.KEY = tRecordingParams.m_strKey;
            m_Serializer = new XmlSerializer(stopRecordParams.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, stopRecordParams, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.STOPRECORD));
        }

        /// <summary>
        /// Floor acquisition request for the call given by m_strCallID, framed as
        /// Command.AcquireFloorReq.
        /// </summary>
        public byte[] SerailizeAcquireFloorReq(CAcquireFloorParams tAcquireFloorParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CAcquireFloor acquireFloorParams = new CAcquireFloor();
            acquireFloorParams.Version = "1.0";
            acquireFloorParams.tHeader.Event = tAcquireFloorParams.m_strEvent;
            acquireFloorParams.tHeader.TransactionID = tAcquireFloorParams.m_strTxnId;
            acquireFloorParams.tAcquireFloorBody.tAcquireFloorDetails.ID = tAcquireFloorParams.m_strCallID;
            m_Serializer = new XmlSerializer(acquireFloorParams.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, acquireFloorParams, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.AcquireFloorReq));
        }

        /// <summary>
        /// Sets the clientcapabilities element from m_strClientActiveFS and no other body field,
        /// then frames the request as Command.SetClientCapabilitiesRequest.
        /// </summary>
        public byte[] SerilaizeClientCapabilitiesMessage(CSetClientCapabilitiesParams tClientCapabilitiesParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CSetClientCapabilities setClientCapabilities = new CSetClientCapabilities();
            setClientCapabilities.Version = "1.0";
            setClientCapabilities.cHeader.Event = tClientCapabilitiesParams.m_strEvent;
            setClientCapabilities.cHeader.TransactionID = tClientCapabilitiesParams.m_strTxnId;
            setClientCapabilities.tSetClientCapabilitiesBody.clientcapabilities = tClientCapabilitiesParams.m_strClientActiveFS;
            m_Serializer = new XmlSerializer(setClientCapabilities.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, setClientCapabilities, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.SetClientCapabilitiesRequest));
        }

        /// <summary>
        /// Sends the partial service string from m_strPartialService in
        /// tSetPartialServiceBody.PartialService, framed as Command.SETPARTIALSERVICE.
        /// </summary>
        public byte[] SerilaizeSetPartialServiceBody(CSetPartialServiceParams tSetPartialServiceParams)
        {
            postLoggertNotification(eLogMesssageType.LDebug, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            CSetPartialService setPartialService = new CSetPartialService();
            setPartialService.Version = "1.0";
            setPartialService.tHeader.Event = tSetPartialServiceParams.m_strEvent;
            setPartialService.tHeader.TransactionID = tSetPartialServiceParams.m_strTxnId;
            setPartialService.tSetPartialServiceBody.PartialService = tSetPartialServiceParams.m_strPartialService;
            m_Serializer = new XmlSerializer(setPartialService.GetType());
            m_MemoryStream = new MemoryStream();
            m_EncodingFormat = new UTF8Encoding(false);
            XmlTextWriter textWriter = new XmlTextWriter(m_MemoryStream, m_EncodingFormat);
            textWriter.Formatting = Formatting.Indented;
            m_Serializer.Serialize(textWriter, setPartialService, this._nameSpace);
            m_MemoryStream = (MemoryStream)textWriter.BaseStream;
            postLoggertNotification(eLogMesssageType.LDebug, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ToByteArray(GetTLVMessage(ref m_MemoryStream, Command.SETPARTIALSERVICE));
        }

        /// <summary>
        /// Generate the TLV message from the serialized stream
        /// </summary>
        /// <param name="memoryStream">Serialized message</param>
        /// <returns>CTLV message </returns>
        private CTLV GetTLVMessage(ref MemoryStream memoryStream, Command eEngiLayerMessageType)
        {
            // Takes its bytes from the m_MemoryStream field, so that field must hold the request
            // that was just serialized when this is called. ToArray makes a copy, so later writes
            // to the stream do not change DATA.
            CTLV sTLVMessage = new CTLV();

            sTLVMessage.DATA = m_MemoryStream.ToArray();
            // The Command value is cast to ushort, so an enum value has to fit in 16 bits to reach
            // the frame unchanged.
            sTLVMessage.typeID = (ushort)eEngiLayerMessageType;
            // A MemoryStream's Length equals the length of its ToArray result, so DATASIZE matches
            // DATA's length. The long is cast to int.
            sTLVMessage.DATASIZE = (int)m_MemoryStream.Length;

            return sTLVMessage;

        }


        /// <summary>
        /// Sets the same three frame members as GetTLVMessage but reads the stream passed in. This
        /// lets Seralize&lt;T&gt; frame its local stream without going through m_MemoryStream.
        /// </summary>
        private CTLV GenerateTLVMessage(ref MemoryStream memoryStream, Command eEngiLayerMessageType)
        {
            CTLV sTLVMessage = new CTLV();

            sTLVMessage.DATA = memoryStream.ToArray();
            sTLVMessage.typeID = (ushort)eEngiLayerMessageType;
            sTLVMessage.DATASIZE = (int)memoryStream.Length;

            return sTLVMessage;

        }


        /// <summary>
        /// Serializes the TLV Message.
        /// </summary>
        /// <param name="source">TLV Message that needs to be serialized</param>
        /// <returns>Serialized TLV Message</returns>
        private byte[] ToByteArray(CTLV source)
        {

            // Writes six CTLV members in a fixed order: ipcMessageType, messageLength,
            // messageType, TYPEID, DATASIZE, DATA. BinaryWriter writes numbers little-endian
            // whatever encoding it is given, so BigEndianUnicode only affects string and char
            // writes. The byte positions used by ReverseBytes depend on this order and on each
            // member's type, so changing either shifts them.
            using (m_TLVMemoryStream= new MemoryStream())
            {
                using (m_bwTLVBinaryWriter = new BinaryWriter(m_TLVMemoryStream, System.Text.Encoding.BigEndianUnicode))
                    {

                    m_bwTLVBinaryWriter.Write(source.ipcMessageType);
                    m_bwTLVBinaryWriter.Write(source.messageLength);

                    m_bwTLVBinaryWriter.Write(source.messageType);
                    // TYPEID is the member written to the frame. GetTLVMessage and
                    // GenerateTLVMessage assign typeID.
                    m_bwTLVBinaryWriter.Write(source.TYPEID);
                    m_bwTLVBinaryWriter.Write(source.DATASIZE);
                    // Write(byte[]) emits the raw payload with no length prefix, so the payload
                    // size travels only in the members written before it.
                    m_bwTLVBinaryWriter.Write(source.DATA);
                    // ToArray runs while the writer is still open. Returning from inside both
                    // using blocks then disposes the writer and the stream, and both fields are
                    // left pointing at disposed objects.
                    byte[] sendBuffer = ReverseBytes(m_TLVMemoryStream.ToArray());
                    return sendBuffer;

                    }
            }
        }



        /// <summary>
        /// Reverses the byte sequence
        /// </summary>
        /// <param name="inArray">Input array</param>
        /// <returns>modified array</returns>
        static byte[] ReverseBytes(byte[] inArray)
        {
            // Swaps index 9 with 12 and index 10 with 11, which reverses the four bytes at indices
            // 9 to 12 in place and returns the same array. Example: bytes 01 02 03 04 at those
            // positions become 04 03 02 01. An array shorter than 13 bytes throws
            // IndexOutOfRangeException.
            byte temp;
            temp = inArray[12];  //ipc message type
            inArray[12] = inArray[9];
            inArray[9] = temp;
            temp = inArray[11];   // messageType
            inArray[11] = inArray[10];
            inArray[10] = temp;

            return inArray;
        }

        /// <summary>
        /// post LoggerNotification
        /// </summary>
        public void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
        {
            // Builds one queue message per call, with Label "Log", the numeric log type and a
            // prefixed body, and hands it to the shared log sender. None of the serialize methods
            // catch exceptions from this call, so a failed send stops the serialization.
            Disp_QueueMessage msg = new Disp_QueueMessage();
            msg.QueueMessageFormat.Label = "Log";
            // The enum's integer value goes into AppSpecific, so the receiver sees the log level
            // as a number.
            msg.QueueMessageFormat.AppSpecific = (int)MsgType;
            string strBody = "XMLLAYER  \t\t";
            // Trim removes leading and trailing whitespace, so the leading space in the " ENTER::"
            // and " EXIT::" texts never reaches the body. A null message throws here.
            strBody += strLogMessage.Trim();
            msg.QueueMessageFormat.Body = strBody;
            // Each call sends one message, so every request-specific serialization produces two
            // log messages, one for ENTER and one for EXIT.
            _loggerSenderWrapper.SendMessage(msg);
        }

    }

}
