using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DravaVel;
using DispatcherShared;
using ModuleLoader;
using System.Reflection;
using System.Resources;

namespace DispatcherUI
{
    /// <summary>
    /// This class defines properties and methods for ExportRecord feature.
    /// </summary>
    public partial class ExportRecord : Form
    {
        #region Private Members

        /// <summary>
        /// This variable defines the index of the recorded call.
        /// </summary>
        private string strCallIndex = string.Empty;

        /// <summary>
        /// This variable defines file name for the record type.
        /// </summary>
        private string strFilePrefix = string.Empty;

        /// <summary>
        /// This variable defines folder path for the record type.
        /// </summary>
        private string strFolderPath = string.Empty;

        /// <summary>
        /// This variable defines start time of the call.
        /// </summary>
        private string strCallStartTime = string.Empty;

        /// <summary>
        /// This variable defines name of the peer.
        /// </summary>
        private string strPeerName = string.Empty;

        /// <summary>
        /// This variable defines call direction i.e. incoming or outgoing.
        /// </summary>
        private bool isIncoming;

        /// <summary>
        /// This variable holds the number of form open.
        /// </summary>
        private static int nOpenfrmCount = 1;

        /// <summary>
        /// This variable holds the resource manager.
        /// </summary>
        private System.Resources.ResourceManager m_resourceManager = null;

        /// <summary>
        /// This variable holds the UI interface.
        /// </summary>
        IUIInterface m_tUIInterface = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// This property returns variable holding the count of number of form open.
        /// </summary>
        public static int FormOpenCount
        {
            get
            {
                // The counter starts at 1. It reads 1 while no ExportRecord is open, and otherwise
                // one more than the number of open dialogs. A dialog that is constructed but never
                // closed keeps it raised.
                return nOpenfrmCount;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This constructor provides initial informations of the call and file.
        /// </summary>
        /// <param name="exportRecordParams"></param>
        public ExportRecord(ExportRecordParams exportRecordParams)
        {
            InitializeComponent();

            strCallStartTime = exportRecordParams.StartTime;
            strPeerName = exportRecordParams.Name;
            isIncoming = exportRecordParams.CallDirection;
            strFolderPath = exportRecordParams.FolderPath;
            strFilePrefix = exportRecordParams.FilePrefix;
            strCallIndex = exportRecordParams.CallIndex;

            // The dialog is counted at construction rather than on Load. The matching decrement is
            // in ExportRecord_FormClosing.
            nOpenfrmCount++;
        }

        /// <summary>
        /// This method sets the resources.
        /// </summary>
        /// <param name="tResourceManager"></param>
        /// <param name="tUIInterface"></param>
        public void SetResources(System.Resources.ResourceManager tResourceManager, IUIInterface tUIInterface)
        {
            // This must be called before the form is shown. ExportRecord_Load and both button
            // handlers read these fields, and while m_tUIInterface is still null even their catch
            // blocks cannot log.
            m_tUIInterface = tUIInterface;
            m_resourceManager = tResourceManager;

            lblCallInfo.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowCallInfoLabel");
            lblFolderPath.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowFolderPathLabel");
            lblFilePrefix.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowFolderPrefixLabel");

            this.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowHeader");

            btnExport.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowExportButton");
            btnCancel.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowCancelButton");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method is executed when user clicks on the Export button. Exports the recorded file to the drive and closes the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_INFO, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Only the call index and the trimmed prefix are passed. The folder path is only
                // displayed, and its text box is read-only. If the export throws, Close is
                // skipped, so the dialog stays open and the error is logged.
                m_tUIInterface.ExportRecordedFiletoDrive(strCallIndex, txtFilePrefix.Text.Trim());

                Close();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_INFO, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// This method is executed when user clicks on the Cancel button. Exits the current window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_INFO, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Close is needed when the form is shown modelessly; under ShowDialog the button's
                // DialogResult of Cancel would also close it. Escape reaches this handler too,
                // because btnCancel is the form's CancelButton.
                Close();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_INFO, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// This method is executed on the loading of the Export Record window. Initializes the window with the information provide to the constructor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportRecord_Load(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_INFO, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                //call direction
                string CallDirection = isIncoming ? m_resourceManager.GetString("txtGenericDirectionIncoming") : m_resourceManager.GetString("txtGenericDirectionOutgoing");

                //From/To
                string PeerDirection = isIncoming ? m_resourceManager.GetString("txtCallLogsExportRecordingWindowInfoTormat_From") : m_resourceManager.GetString("txtCallLogsExportRecordingWindowInfoTormat_To");

                // The resource format takes four arguments in this order: direction word, From/To
                // word, peer name, start time.
                lblCallInfoValue.Text = String.Format(m_resourceManager.GetString("txtUIExpRecCallStatusMsgBoxlbl"), CallDirection, PeerDirection, strPeerName, strCallStartTime);

                txtFolderPath.Text = strFolderPath;
                txtFilePrefix.Text = strFilePrefix;
                // Focusing the prefix box lets the user edit it at once. Enter then triggers
                // btnExport, the form's AcceptButton.
                txtFilePrefix.Select();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_INFO, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// This method is executed on closing of the Export Record window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportRecord_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This runs for every close path (Export, Cancel, Escape, title bar), which keeps the
            // counter balanced with the constructor's increment.
            nOpenfrmCount--;
        }
        #endregion
    }
}
