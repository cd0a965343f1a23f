/*
 * Keeps one list of strings shared by every call-log form, and a small read-only holder that pairs
 * a file stream with a manual-reset event so both can be passed around as one object.
 */
using CommonInterfaceInfrastructure;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Web.Script.Serialization;
using System.Web;
using WeifenLuo.WinFormsUI.Docking;
namespace DispatcherUI
{
    public partial class frmCallLogs : DockContent
    {

        /// <summary>
        /// Static, so all form instances share this single list.
        /// </summary>
        public static List<string> tRecordedFileExportCurrentList = new List<string>();

    }
    /// <summary>
    /// No null checks; the constructor stores whatever it is given.
    /// </summary>
    class State
    {
        FileStream fStream;
        ManualResetEvent manualEvent;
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
