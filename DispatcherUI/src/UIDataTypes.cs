using System;
using System.Resources;
using DravaVel;

namespace DispatcherUI
{
    /// <summary>
    /// What the export-record dialog needs to know about one recorded call.
    /// </summary>
    public class ExportRecordParams
    {
        public string CallIndex;
        public bool CallDirection;
        public string StartTime;
        public string Name;
        public string FolderPath;
        public string FilePrefix;
    }

    /// <summary>
    /// One licensed feature shown in the feature information dialog: its display name, its bit
    /// in the client capabilities, whether that bit is set, and whether the dispatcher lists it.
    /// </summary>
    public class FeatureDetails
    {
        public FeatureDetails(string featureName, long featureBit, bool isEnabled, bool showInDispatcher)
        {
            FeatureName = featureName;
            FeatureBit = featureBit;
            IsEnabled = isEnabled;
            ShowInDispatcher = showInDispatcher;
        }

        public string FeatureName { get; set; }
        public long FeatureBit { get; set; }
        public bool IsEnabled { get; set; }
        public bool ShowInDispatcher { get; set; }
    }

    /// <summary>
    /// What one monitored-group slot gets from TGSGroup when it is built.
    /// </summary>
    public class MonitoredGroupControlInput
    {
        public int ControlIndex { get; set; }
        public ModuleLoader.IModuleLoader ModuleLoader { get; set; }
        public IUIInterface UiInterface { get; set; }
        public ResourceManager Resources { get; set; }
    }

    /// <summary>
    /// Map settings the map page sends back (window.external.SaveMapParameters) as JSON.
    /// </summary>
    public class MapParameters
    {
        public string Language { get; set; }
        public string AutoTrack { get; set; }
        public string Opacity { get; set; }
        public int RadiusType { get; set; }
        public string Lat { get; set; }
        public string Long { get; set; }
        public string ZoomLevel { get; set; }
    }

    /// <summary>
    /// A logs export the background worker runs: format, the tab whose logs go out and the file.
    /// </summary>
    public class CExportParams
    {
        public string m_strFormat;
        public string m_strSelectedTabName;
        public string m_strFileName;
    }

    /// <summary>
    /// Writes the console's log lines through the UI process's logger (LoggerLayerDLL).
    /// </summary>
    public class LoggerObject
    {
        private static readonly LoggerObject _instance = new LoggerObject();

        public static LoggerObject Instance
        {
            get { return _instance; }
        }

        public void postLoggertNotification(ModuleLoader.eLogMesssageType msgType, string strLogMessage)
        {
            LoggerLayerDLL.CLogger.GetLogger().postLoggertNotification(msgType, string.Empty, strLogMessage);
        }
    }
}

namespace DravaVel
{
    /// <summary>
    /// Asks the device worker for a full re-scan of the audio devices.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
    }
}

namespace ModuleLoader
{
    /// <summary>
    /// A call event for the monitored groups panel: the group, the kind of call and where it was
    /// started.
    /// </summary>
    [Serializable]
    public class TGSCallEvent : CUIEvent
    {
        public CallTypes CallType;
        public MakeCallSource Source;
    }

    /// <summary>
    /// An entry of a combo box that shows Value and keeps Id, e.g. a language code and its name.
    /// </summary>
    public class ComboBoxItem
    {
        public ComboBoxItem(string id, string value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; private set; }
        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
