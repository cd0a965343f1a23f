/*
 * Shows a small dialog for exporting one recorded call and passes the chosen file prefix to the
 * export handler. The constructor copies the call details from the parameters object, and the load
 * handler builds the call-info text from them. `SetResources` must run before the form loads,
 * because the load and export handlers read strings through `m_resourceManager`. A static counter
 * goes up in each constructor and down on each close, and `FormOpenCount` exposes it. Errors in
 * loading or exporting are written to the logger and not shown to the user.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Data.SqlClient;
using System.Xml.XPath;
using System.Reflection;
using System.Resources;
namespace ArchivalViewer
{
    #region CustomeClass
    #endregion
    #region Public Class
    public partial class ExportRecord : Form
    {
        #region Private Data
        private string strCallIndex = string.Empty;
        /// <summary>
        /// Holds the export kind as an int; the export handler casts it to `ExportFileType`.
        /// </summary>
        private int nExportType;
        private string strFilePrefix = string.Empty;
        private string strFolderPath = string.Empty;
        private string strCallStartTime = string.Empty;
        private string strPeerName = string.Empty;
        /// <summary>
        /// Chooses between the incoming and outgoing direction and the From/To strings on load.
        /// </summary>
        private bool isIncoming;
        private ResourceManager m_resourceManager = null;
        /// <summary>
        /// Shared by every instance. It starts at 1, so after one form is constructed and not yet
        /// closed it reads 2.
        /// </summary>
        private static int nOpenfrmCount = 1;
        private Logger logger = null;
        #endregion
        #region Constructor
        public ExportRecord(ExportRecordParams exportRecordParams)
        {
            InitializeComponent();
            //Updating the class members with exportRecordParams values.
            strCallStartTime = exportRecordParams.StartTime;
            strPeerName = exportRecordParams.Name;
            isIncoming = exportRecordParams.CallDirection;
            strFolderPath = exportRecordParams.FolderPath;
            strFilePrefix = exportRecordParams.FilePrefix;
            strCallIndex = exportRecordParams.CallIndex;
            nExportType = exportRecordParams.ExportType;
            // This increment is balanced only by the decrement in `ExportRecord_FormClosing`.
            nOpenfrmCount++;
            logger = Logger.Instance;
        } 
        #endregion
        #region Properties
        /// <summary>
        /// Open form count
        /// </summary>
        public static int FormOpenCount
        {
            get { return ExportRecord.nOpenfrmCount; }
        } 
        #endregion
        #region Public Methods
        /// <summary>
        /// This Method will set the resource manager instance 
        /// or the class member and will load all the resources
        /// on Controls
        /// </summary>
        /// <param name="tResourceManager"></param>
        public void SetResources(System.Resources.ResourceManager tResourceManager)
        {
            // The reference is kept so the load and export handlers can look up more strings
            // later.
            m_resourceManager = tResourceManager;
            lblCallInfo.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowCallInfoLabel");
            lblFolderPath.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowFolderPathLabel");
            lblFilePrefix.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowFolderPrefixLabel");
            this.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowHeader");
            btnExport.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowExportButton");
            btnCancel.Text = m_resourceManager.GetString("txtCallLogsExportRecordingWindowCancelButton");
        }
        #endregion
        #region Private methdods
       
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Traceout for the transaction.
                logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // The prefix is read and trimmed before `Close`, so the export uses what was typed
                // even though the dialog is gone.
                string strPrefix = txtFilePrefix.Text.Trim();
                // Closing here raises `FormClosing`, which lowers the open-form count before the
                // export starts. The export then runs with no dialog on screen.
                this.Close();
                CExportHandler objExport = new CExportHandler(m_resourceManager);
                // Hands off the call index, the prefix, the folder from the constructor and the
                // export type. This does not use the text box, which is read-only.
                objExport.HandleExportRecord(strCallIndex, strPrefix, strFolderPath, (ExportFileType)nExportType);
                logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // Failures inside the export handler end up here and are only logged.
                logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime().ToString() + ex.ToString());                
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing also decrements the open-form count through `FormClosing`.
            this.Close();
        }

        private void ExportRecord_Load(object sender, EventArgs e)
        {
            try
            {
                // Traceout for the transaction.
                logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);                
                
                string Direction, sHeader;
                // Both picks use the same flag, so the direction word and the From/To header
                // always agree.
                Direction = isIncoming ? m_resourceManager.GetString("txtGenericDirectionIncoming") : m_resourceManager.GetString("txtGenericDirectionOutgoing");
                sHeader = isIncoming ? m_resourceManager.GetString("txtCallLogsExportRecordingWindowInfoTormat_From") : m_resourceManager.GetString("txtCallLogsExportRecordingWindowInfoTormat_To");
                // The format arguments are passed in this order: direction, header, peer name and
                // start time.
                lblCallInfoValue.Text = String.Format(m_resourceManager.GetString("txtUIExpRecCallStatusMsgBoxlbl"),
                    Direction, sHeader, strPeerName, strCallStartTime);
                txtFolderPath.Text = strFolderPath;
                txtFilePrefix.Text = strFilePrefix;
                // Puts focus in the prefix box, so the user can type and press Enter. The designer
                // sets Export as the `AcceptButton`, so Enter triggers the export.
                txtFilePrefix.Select();

                logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception ex)
            {
                logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime().ToString() + ex.ToString());
            }            
        }

        private void ExportRecord_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close path, whether Export, Cancel or the window's close box.
            nOpenfrmCount--;
        }
        #endregion
    }

    #endregion
}
