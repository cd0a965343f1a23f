/*
 * Loads tone definitions from ToneConfig.xml beside the executing assembly and asks the engine to
 * play tones by posting Command.ePlayTone with a file path. Callers use the lazily created
 * Instance, then call SetUIInterface, since every tone method logs through that interface, and set
 * CdePath, the folder joined with each tone file name. SetCurrenttonesettings stores the enabled
 * tones and the IPA and MCA file names and rebuilds the type-to-path map that PostToEngineLayer
 * reads. PlayTone checks the enabled list, presence and call state before posting.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using ModuleLoader;
using DravaVel;
using System.IO;

namespace DispatcherUI
{
    public class ToneHandler
    {
        private IUIInterface _uiInterface;
        private Exception _constructionError;
        /// <summary>
        /// Guards the lazy creation in Instance so concurrent first calls end up sharing a single
        /// ToneHandler.
        /// </summary>
        private static object syncLock = new object();
        static ToneHandler instance = null;
        /// <summary>
        /// Keyed by each tone type's GetHashCode value and holding the full file path; filled only
        /// by RefreshTonePathList.
        /// </summary>
        Dictionary<int, string> _tonepath = new Dictionary<int, string>();
        /// <summary>
        /// A field initializer, so the path is ready before the constructor body reads it; the file
        /// must sit in the same folder as the executing assembly.
        /// </summary>
        String _xmlpath = System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ToneConfig.xml");

        private string _tonePath { get; set; }
        private string _toneFileName { get; set; }
        /// <summary>
        /// Tone arrays taken from the IPAlist and MCAlist sections; each single tone below comes
        /// from its own section.
        /// </summary>
        public ReadToneConfiguration.Tone[] IpaToneList { get; set; }
        public ReadToneConfiguration.Tone[] McaToneList { get; set; }
        private string _ipaToneFile { get; set; }
        private string _mcaToneFile { get; set; }
        private ReadToneConfiguration _toneConfiguration;
        public ReadToneConfiguration.Tone FloorReleaseTone { get; set; }
        public ReadToneConfiguration.Tone FloorAcquireTone { get; set; }
        public ReadToneConfiguration.Tone FloorBusyTone { get; set; }
        public ReadToneConfiguration.Tone IncommingCallTone { get; set; }
        public ReadToneConfiguration.Tone AttentionTone { get; set; }
        public ReadToneConfiguration.Tone ActivationSuccessTone { get; set; }
        public ReadToneConfiguration.Tone ErrorTone { get; set; }
        public ReadToneConfiguration.Tone CallSuspendedTone { get; set; }
        /// <summary>
        /// Integer values of the enabled tone types; PlayTone plays any tone other than activation
        /// success only if its value is in this list, so SetCurrenttonesettings must run first.
        /// </summary>
        public List<Int32> AllToneList { get; set; }
        /// <summary>
        /// Folder joined with every tone file name; it must be set before SetCurrenttonesettings or
        /// any play call, since Path.Combine throws ArgumentNullException on null.
        /// </summary>
        public string CdePath { get; set; }

        public static ToneHandler Instance
        {
            get
            {
                // The null check sits inside the lock so two threads cannot both see null and each
                // build an instance.
                lock (syncLock)
                {
                    if (instance == null)
                    {
                        instance = new ToneHandler();
                    }
                    return instance;
                }
            }
        }

        public ToneHandler()
        {
            try
            {
                // If reading or parsing the file throws, none of the assignments below run and
                // every tone property stays null.
                _toneConfiguration = new ReadToneConfiguration(_xmlpath);
                IpaToneList = _toneConfiguration.ipaTonelist;
                McaToneList = _toneConfiguration.mcaTonelist;
                FloorReleaseTone = _toneConfiguration.floorrelease;
                FloorAcquireTone = _toneConfiguration.flooracquire;
                FloorBusyTone = _toneConfiguration.floorbusy;
                IncommingCallTone = _toneConfiguration.incommingcall;
                AttentionTone = _toneConfiguration.attention;
                ActivationSuccessTone = _toneConfiguration.activationsuccess;
                ErrorTone = _toneConfiguration.error;
                CallSuspendedTone = _toneConfiguration.callsuspended;
            }
            catch (Exception ex)
            {
                // The interface is always null at this point because SetUIInterface cannot have
                // run yet, so the error is kept and logged once SetUIInterface supplies it.
                _constructionError = ex;
                if (_uiInterface != null)
                {
                    _uiInterface.postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                }
            }
        }

        public void SetUIInterface(IUIInterface iUIInterface)
        {
            // After a pending construction error is logged it is cleared, so a later call to this
            // method does not log it again.
            _uiInterface = iUIInterface;
            if (_constructionError != null && _uiInterface != null)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.eError, _constructionError.ToString());
                _constructionError = null;
            }
        }

        private void RefreshTonePathList()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // Clearing first is required because Dictionary.Add throws on an existing key, so a
            // second refresh would otherwise fail.
            _tonepath.Clear();
            // Path.Combine throws if CdePath or any file name is null, including the IPA and MCA
            // names given to SetCurrenttonesettings; nothing in this method catches it.
            _tonepath.Add(ToneType.eActivationSucess.GetHashCode(), Path.Combine(CdePath, ActivationSuccessTone.filename));
            _tonepath.Add(ToneType.eAttention.GetHashCode(), Path.Combine(CdePath, AttentionTone.filename));
            _tonepath.Add(ToneType.eCallSuspended.GetHashCode(), Path.Combine(CdePath, CallSuspendedTone.filename));
            _tonepath.Add(ToneType.eError.GetHashCode(), Path.Combine(CdePath, ErrorTone.filename));
            _tonepath.Add(ToneType.eFloorAcquire.GetHashCode(), Path.Combine(CdePath, FloorAcquireTone.filename));
            _tonepath.Add(ToneType.eFloorBusy.GetHashCode(), Path.Combine(CdePath, FloorBusyTone.filename));
            _tonepath.Add(ToneType.eFloorRelease.GetHashCode(), Path.Combine(CdePath, FloorReleaseTone.filename));
            _tonepath.Add(ToneType.eIncomingCall.GetHashCode(), Path.Combine(CdePath, IncommingCallTone.filename));
            _tonepath.Add(ToneType.eIPA.GetHashCode(), Path.Combine(CdePath, _ipaToneFile));
            _tonepath.Add(ToneType.eMCA.GetHashCode(), Path.Combine(CdePath, _mcaToneFile));

            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        public void SetCurrenttonesettings(List<Int32> tonesList, string ipaToneName, string mcaToneName)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // The names are stored before the refresh because RefreshTonePathList reads them.
            _mcaToneFile = mcaToneName;
            _ipaToneFile = ipaToneName;
            AllToneList = tonesList;
            RefreshTonePathList();

            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Plays the named file from CdePath directly, skipping the enabled-list, presence and
        /// call-state checks that PlayTone applies.
        /// </summary>
        public void PlayPreviewTone(string tonefilename)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.eInfo, "Play Preview Tone Request--->Tone filename :" + tonefilename);

            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "BEGIN::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Errors here, such as a null CdePath, are logged and the method returns without
                // posting anything.
                string filename = Path.Combine(CdePath, tonefilename);

                _uiInterface.postEngineNotification(Command.ePlayTone, filename);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.eError, ex.ToString());
            }

            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        public void PlayTone(ToneType toneType)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // Activation success is tested first, so it plays regardless of AllToneList and
            // presence, and its path is built here instead of read from the map.
            if (ToneType.eActivationSucess == toneType)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "Play Activiation Sucess Tone--->Tone filename :" + ActivationSuccessTone.filename);
                _uiInterface.postEngineNotification(Command.ePlayTone, Path.Combine(CdePath, ActivationSuccessTone.filename));
            }
            else if (AllToneList.Contains((Int32)toneType))
            {
                // Reaching here needs the tone's integer value in AllToneList, and a null list
                // throws. A tone then plays when the dispatcher is available or when it is neither
                // IPA nor MCA, so presence holds back only those two.
                if (_uiInterface.GetPresenceState() == DispatcherPresence.eAvailable
                    || !((toneType == ToneType.eIPA) || (toneType == ToneType.eMCA)))
                {
                    // IPA and MCA tones can be user defined, so they follow the presence and call settings.
                    switch (toneType)
                    {
                        case ToneType.eIPA:
                            // With tone-on-call enabled the IPA tone plays during any call;
                            // otherwise it plays only when the current call status is not 2.
                            if (_uiInterface.IsToneOnCallEnabled)
                            {
                                PostToEngineLayer(toneType);
                            }
                            else
                            {
                                if (CallContext.Instance.CurrentCallInformation.CallStatus != 2)
                                {
                                    PostToEngineLayer(toneType);
                                }
                            }
                            break;
                        case ToneType.eMCA:
                            // Same rule as the IPA case above.
                            if (_uiInterface.IsToneOnCallEnabled)
                            {
                                PostToEngineLayer(toneType);
                            }
                            else
                            {
                                if (CallContext.Instance.CurrentCallInformation.CallStatus != 2)
                                {
                                    PostToEngineLayer(toneType);
                                }
                            }
                            break;
                        default:
                            // Every other enabled tone that passed the presence check plays with
                            // no call-state check.
                            PostToEngineLayer(toneType);
                            break;
                    }
                }
                else
                    _uiInterface.postLoggertNotification(eLogMesssageType.eInfo, "User in DND state So no tone played");
            }
            else
            {
                // Reached for any type other than activation success whose value is missing from
                // AllToneList.
                _uiInterface.postLoggertNotification(eLogMesssageType.eInfo, toneType.ToString() + " Tone is disable ");
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        private void PostToEngineLayer(ToneType tonetype)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                String tonpath;
                // With no entry for the type, for example before SetCurrenttonesettings has run,
                // tonpath stays null and null is posted to the engine.
                _tonepath.TryGetValue(tonetype.GetHashCode(), out tonpath);
                _uiInterface.postEngineNotification(Command.ePlayTone, tonpath);
                _uiInterface.postLoggertNotification(eLogMesssageType.eInfo, "Play Tone Request--->ToneType:" + tonetype.ToString());
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.eError, ex.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.eDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
      
    }
    #region XML stuff for reading tone configuration
    /// <summary>
    /// Deserializes the tone XML at the given path through XmlSerializer into the nested classes
    /// below, then copies each section's tones into flat properties.
    /// </summary>
    public class ReadToneConfiguration
    {
        

        /// <summary>
        /// Root element Toneconfiguration; each child element maps to a wrapper class holding the
        /// tone or tones of one section.
        /// </summary>
        [System.Xml.Serialization.XmlRootAttribute("Toneconfiguration")]
        public class Toneconfiguration
        {
            [System.Xml.Serialization.XmlElementAttribute("IPAlist")]
            public IPAlist IPAlist { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("MCAlist")]
            public MCAlist MCAlist { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("FloorRelease")]
            public FloorRelease FloorRelease { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("FloorAcquire")]
            public FloorAcquire FloorAcquire { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("FloorBusy")]
            public FloorBusy FloorBusy { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("IncomingCall")]
            public IncomingCall IncomingCall { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("Attention")]
            public Attention Attention { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("ActivationSuccess")]
            public ActivationSuccess ActivationSuccess { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("ERROR")]
            public ERROR ERROR { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("CallSuspended")]
            public CallSuspended CallSuspended { get; set; }
        }
        /// <summary>
        /// Tone is mapped as a repeated element, so each Tone child of IPAlist becomes one array
        /// entry; MCAlist works the same way.
        /// </summary>
        [System.Xml.Serialization.XmlRootAttribute("IPAlist")]
        public class IPAlist
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone[] tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("MCAlist")]
        public class MCAlist
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone[] tone { get; set; }
        }
        /// <summary>
        /// Each single-tone wrapper, from here to CallSuspended, holds one Tone element.
        /// </summary>
        [System.Xml.Serialization.XmlRootAttribute("FloorRelease")]
        public class FloorRelease
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("FloorAcquire")]
        public class FloorAcquire
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("FloorBusy")]
        public class FloorBusy
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("IncomingCall")]
        public class IncomingCall
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("Attention")]
        public class Attention
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("ActivationSuccess")]
        public class ActivationSuccess
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("ERROR")]
        public class ERROR
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        [System.Xml.Serialization.XmlRootAttribute("CallSuspended")]
        public class CallSuspended
        {
            [System.Xml.Serialization.XmlElementAttribute("Tone")]
            public Tone tone { get; set; }
        }
        /// <summary>
        /// One tone entry whose Name, Displayname, File and Default child elements map to the four
        /// string properties; filename is what ToneHandler joins with CdePath.
        /// </summary>
        [System.Xml.Serialization.XmlRootAttribute("Tone")]
        public class Tone
        {
        
            [System.Xml.Serialization.XmlElementAttribute("Name")]
            public string tonename { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("Displayname")]
            public string displayname { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("File")]
            public string filename { get; set; }

            [System.Xml.Serialization.XmlElementAttribute("Default")]
            public string toneset { get; set; }
        }

        public Tone[] ipaTonelist { get; set; }
        public Tone[] mcaTonelist { get; set; }
        public Tone floorrelease { get; set; }

        public Tone flooracquire { get; set; }

        public Tone floorbusy { get; set; }

        public Tone incommingcall { get; set; }

        public Tone attention { get; set; }

        public Tone activationsuccess { get; set; }

        public Tone error { get; set; }
        public Tone callsuspended { get; set; }

        public ReadToneConfiguration(string toneconfigpath)
        {
            Toneconfiguration serializedtoneconfig;
            TextReader reader = new StreamReader(toneconfigpath);
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(Toneconfiguration));
            System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
            // Prohibiting DTDs and clearing the resolver make documents with a DTD fail to load
            // and keep the reader from fetching external resources.
            readerSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, readerSettings);
             // Malformed XML or a document not matching Toneconfiguration throws
             // InvalidOperationException, which reaches ToneHandler's constructor.
             serializedtoneconfig = (Toneconfiguration)ser.Deserialize(xmlReader);
             reader.Close();

            // A section missing from the file leaves its wrapper null, so the matching line here
            // throws NullReferenceException.
            ipaTonelist = serializedtoneconfig.IPAlist.tone;
            mcaTonelist = serializedtoneconfig.MCAlist.tone;
            floorrelease = serializedtoneconfig.FloorRelease.tone;
            flooracquire = serializedtoneconfig.FloorAcquire.tone;
            floorbusy = serializedtoneconfig.FloorBusy.tone;
            incommingcall = serializedtoneconfig.IncomingCall.tone;
            attention = serializedtoneconfig.Attention.tone;
            activationsuccess = serializedtoneconfig.ActivationSuccess.tone;
            callsuspended = serializedtoneconfig.CallSuspended.tone;
            error = serializedtoneconfig.ERROR.tone;
        }
    }
    #endregion
}
