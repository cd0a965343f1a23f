using CommonInterfaceInfrastructure;
using CommonInterfaceInfrastructure.EventArgument;
using System.Windows.Forms;
using Subscriber;
using LogicLayer.Infrastructure;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using LogicLayer.DatabaseObjects.Implementation.PaymentScheme;
using LogicLayer.DatabaseObjects.Declaration;
using LogicLayer.BusinessObjects;
using System.Web.Script.Serialization;
using LogicLayer.DatabaseObjects.Declaration.HistoryInfo;
using PrintSmsLayer;
using CommonTaskLayer;
using ConfigManager.ConfigManager;
using System.Web;
using GUIData.specific;
using WeifenLuo.WinFormsUI.Docking;
using Dispatcher.Data;
using GridManager.Declaration;
using DispatcherUI.TaskLayer;
namespace DispatcherUI
{
    public partial class frmCallLogs : DockContent
    {

        /// <summary>
        /// Static, so one list is shared by every open call-log window. List&lt;T&gt; has no
        /// locking, so callers touching it from more than one thread must synchronize themselves.
        /// </summary>
        public static List<string> tRecordedFileExportCurrentList = new List<string>();

    }
    /// <summary>
    /// Holds an open stream and a signal for an asynchronous write. The event is not set here;
    /// whoever finishes the write sets it so a waiting thread can continue.
    /// </summary>
    class State
    {
        FileStream fStream;
        ManualResetEvent manualEvent;
        /// <summary>
        /// Both references are stored as given and never checked for null.
        /// </summary>
        public State(FileStream fStream, ManualResetEvent manualEvent)
        {
            this.fStream = fStream;
            this.manualEvent = manualEvent;
        }
        public FileStream FStream
        {
            get { return fStream; }
        }
        public ManualResetEvent ManualEvent
        {
            get { return manualEvent; }
        }
    }
}
