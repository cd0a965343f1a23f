/*
 * Runs queued tasks on a background thread, and defines one task that exports a call's recordings
 * to a configured folder. CGenericLayer's worker loop receives messages from the module-loader
 * queue, casts each body to CTask and runs Execute on that same thread, so tasks run one after
 * another. CExportHandler reads the call's recording rows from the database and writes each
 * recording into a per-call Temp folder. It then runs an external converter on those files, copies
 * the output to the export path and deletes the Temp folder. A static dictionary of pending calls
 * is shared with timer callbacks on other threads, and an entry is removed as soon as its
 * notification is posted, so the export's own result and the two-minute timeout do not both reach
 * the UI.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using Dispatcher_Queue;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Data;

namespace ModuleLoader
{
    #region Dispatcher_Queue
    /// <summary>
    /// Base type for queue message bodies; CGenericLayer casts each received body to it and calls
    /// Execute, ignoring the returned value.
    /// </summary>
    [Serializable]
    public abstract class CTask 
    {
        public abstract int Execute();
    }
    #endregion

    /// <summary>
    /// Set CallIndex and Prefix before Execute runs. CallIndex must parse as a 64-bit integer for
    /// the database lookups; otherwise the outer catch in HandleExportRecord reports a 408.
    /// </summary>
    [Serializable]
    public class CExportHandler : CTask
    {
        private LoggerLayerDLL.ILoggerLayerInterface m_intfLoggerLayer;
        /// <summary>
        /// This field is static and created once, so every CExportHandler instance shares it. An
        /// entry is removed only by SendUINotification, and the loops check for their call's entry
        /// before each file so they can stop early after a timeout.
        /// </summary>
        private static Dictionary<string, DateTime> m_dCallIndex = new Dictionary<string, DateTime>();
        /// <summary>
        /// Guards every use of m_dCallIndex, which is touched both from the queue worker thread and
        /// from System.Timers callbacks raised on thread-pool threads.
        /// </summary>
        private static readonly object m_oCallIndexLock = new object();

        /// <summary>
        /// Returns false both for a call that was never added and for one that has already been
        /// reported.
        /// </summary>
        private static bool IsCallPending(string callIndex)
        {
            lock (m_oCallIndexLock)
                return m_dCallIndex.ContainsKey(callIndex);
        }

        /// <summary>
        /// Used to decide whether a timer tick has anything to scan and whether the export's timer
        /// can be stopped.
        /// </summary>
        private static int PendingCount()
        {
            lock (m_oCallIndexLock)
                return m_dCallIndex.Count;
        }

        string m_strStartTimeStampColumn = "StartTimeStamp";
        /// <summary>
        /// With Prefix "P", the base file name is "P_" followed by the four-digit year, month and
        /// day joined by underscores, then hours, minutes and seconds as six digits in 24-hour
        /// form.
        /// </summary>
        string m_strStartTimeFormat ="yyyy_MM_dd_HHmmss";
        string m_strExportFileSuffix = ".wav";
        public string CallIndex;
        public string Prefix;

        public CExportHandler()
        {
            m_intfLoggerLayer = LoggerLayerDLL.CLogger.GetLogger();
        }

        /// <summary>
        /// Always returns 0. An exception escaping the export is only logged here, so a failure
        /// shows up in the log or in the UI notification, never in the queue loop.
        /// </summary>
        public override int Execute()
        {
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                HandleExportRecord();
             
            }
            catch (Exception ex)
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, ex.ToString(), "");
            }
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        private void HandleExportRecord()
        {
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            bool hasError = false;
        
            // Each export creates its own timer, but its callback scans the shared dictionary, so
            // it can time out any pending call, not only this one.
            System.Timers.Timer timerExport = new System.Timers.Timer();
            timerExport.Interval = 1000;
            timerExport.Elapsed += new System.Timers.ElapsedEventHandler(timerExport_Elapsed);

            string errorMessage = string.Empty;
            string callIndex = CallIndex;
            string prefix = Prefix;
            // Counts only rows that had audio, so file numbering stays consecutive when some rows
            // have no data.
            int recordNumber = 1;
            // Records whether this call was added to m_dCallIndex, so the end of the method knows
            // whether to add it before notifying.
            bool isTracked = false;

            try
            {

                string exportFilePath = CModuleLoader.GetModuleLoader().GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH").ToString();
                // Zero selects the WAV route (GENERIC to WAV folder); any other value selects the
                // AMR route (GENERIC to AMR folder).
                int exportType = Convert.ToInt32(CModuleLoader.GetModuleLoader().GetDBInterface().GetParamValue("EXPORTRECORDFILETYPE"));
                string filename= string.Empty;
                // All three working folders sit under Temp\<CallIndex> beside the running
                // assembly, so the whole set can be removed with one recursive delete of their
                // parent.
                string destPathGeneric = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Temp"), callIndex), "GENERIC");
                string destPathConvert = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Temp"), callIndex), "AMR");
                string destPathConvert2 = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Temp"), callIndex), "WAV");
                string fileSuffix = string.Empty;

                DataTable dt = CModuleLoader.GetModuleLoader().GetDBInterface().GetRecordingDetails(Convert.ToInt64(callIndex));

                // A null or empty table skips all file work and falls to the else branch, which
                // reports "No Records Found." with a 408.
                if (dt != null && dt.Rows.Count>0)
                {
                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "",("Call ID :: " + callIndex +" Records Count :: "+dt.Rows.Count));
                    bool isMultiple = dt.Rows.Count > 1;

                    // Both branches derive the base name from the first row's start time only.
                    // ToLocalTime treats a value of unspecified kind as UTC.
                    if (exportType == 0)
                    {
                        fileSuffix = m_strExportFileSuffix;
                        filename = prefix + "_" + Convert.ToDateTime(dt.Rows[0][m_strStartTimeStampColumn]).ToLocalTime().ToString(m_strStartTimeFormat);
                    }
                    else
                    {
                        fileSuffix = ".amr";
                        filename = prefix + "_" + Convert.ToDateTime(dt.Rows[0][m_strStartTimeStampColumn]).ToLocalTime().ToString(m_strStartTimeFormat);
                    }

                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"File Name :: " + filename);
                   
                    CreateDirectory(destPathGeneric);
                    // Dictionary.Add throws if this call index is already pending. The outer catch
                    // then reports failure, and because isTracked stays false, the existing entry
                    // is reused for the 408.
                    lock (m_oCallIndexLock)
                        m_dCallIndex.Add(callIndex, DateTime.Now);
                    isTracked = true;

                    // Started after the entry is added, so the two-minute timeout is measured from
                    // the Add time.
                    timerExport.Start();

                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"Export Timer Started.");


                    foreach (DataRow dr in dt.Rows)
                    {
                        // A null result, either no data or a failed fetch, only logs and skips the
                        // row without consuming a number.
                        byte[] byteArray = GetStreamFromDB(callIndex, dr["RecorderID"].ToString());

                        if (byteArray != null)
                        {
                            string fileName = string.Empty;
                            // Example with three rows where the second has no audio and the type
                            // is non-zero: P_<stamp>_1.amr and P_<stamp>_2.amr. With a single row
                            // the name is P_<stamp>.wav whatever the export type.
                            fileName = isMultiple ? Path.Combine(destPathGeneric, filename + "_" + recordNumber.ToString()) + fileSuffix : Path.Combine(destPathGeneric, filename + ".wav");
                      
                            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "Start to Write Buffer To File. File Name :: " + fileName);
                            WriteBufferToFile(byteArray, fileName);
                            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "End to Write Buffer To File. File Name :: " + fileName);

                            recordNumber++;
                        }
                        else
                        {
                            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "No Data Found for RecordID :: " + dr["RecorderID"].ToString());
                        }
                    }

                    // The two conversion blocks below are mutually exclusive because they test
                    // exportType against zero in opposite ways.
                    if (exportType != 0)
                    {
                        m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"Export Type is Wave for CallID :: " + callIndex);
                        try
                        {

                            CreateDirectory(destPathConvert);
                            // Lists the GENERIC folder as it stands after the write loop; if no
                            // row had audio, nothing is converted and nothing is copied.
                            foreach (string file in Directory.GetFiles(destPathGeneric))
                            {
                                // The check comes before each file, so a converter already running
                                // for the current file still finishes or hits its own 120-second
                                // limit.
                                if (!IsCallPending(callIndex))
                                    break;

                                // Only the extension changes: GENERIC\P_<stamp>_1.amr or
                                // GENERIC\P_<stamp>.wav both become AMR\<same base>.amr.
                                string destPathFile = Path.ChangeExtension(Path.Combine(destPathConvert, Path.GetFileName(file)),".amr");
                                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "Start Convert to AMR. src File Name :: " + destPathConvert + " Dest File Name :: " + Path.GetFileName(file));
                                // Mode argument 2 goes with the AMR folder; the converter
                                // interprets it.
                                ConvertAmrnbToWave(file, destPathFile , 2);
                                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "End Convert to AMR. src File Name :: " + destPathConvert + " Dest File Name :: " + Path.GetFileName(file));
                            }
                        }
                        catch (Exception ex)
                        {
                            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, ex.Message, "Error Found to Convert Amr for CallID :: " + CallIndex);
                            // A conversion failure only flags the error. The copy step still runs
                            // and copies whatever files reached the output folder.
                            hasError = true;
                        }
                    }
                    if(exportType ==0 )
                    {
                        m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"Export Type is Wave for CallID :: " + callIndex);
                        try
                        {
                            CreateDirectory(destPathConvert2);
                            foreach (string file in Directory.GetFiles(destPathGeneric))
                            {
                                if (!IsCallPending(callIndex))
                                    break;
                                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "Start to Convert AMR to WAV. src File Name :: " + destPathConvert2 + " Dest File Name :: " + Path.GetFileName(file));
                                // Mode argument 1 goes with the WAV folder, and the output keeps
                                // the source file name unchanged.
                                ConvertAmrnbToWave(file, Path.Combine(destPathConvert2, Path.GetFileName(file)), 1);
                                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "End to Convert AMR to WAV. src File Name :: " + destPathConvert2 + " Dest File Name :: " + Path.GetFileName(file));
                            }
                        }
                        catch (Exception ex)
                        {
                            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, ex.Message, "Error Found to Convert Wave for CallID :: " + CallIndex);
                            hasError = true;
                        }
                    }

                    // Copies from the folder produced by the selected route. If that folder could
                    // not be created, GetFiles throws and the outer catch reports failure.
                    foreach (string file in Directory.GetFiles(exportType != 0 ? destPathConvert : destPathConvert2))
                    {
                        if (!IsCallPending(callIndex))
                            break;

                        // Overwrite is true, so re-exporting a call replaces files of the same
                        // name in the export folder.
                        File.Copy(file, Path.Combine(exportFilePath, Path.GetFileName(file)), true);

                        m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"End :: Copy File from src to dest. Src ::" + exportFilePath + "  Dest :: " + Path.Combine(exportFilePath, String.Concat(Path.GetFileName(file) , m_strExportFileSuffix)));

                    }

					// Deletes Temp\<CallIndex> with all three subfolders. This runs even after a
					// conversion error or a timeout break, but is skipped when an exception
					// reaches the outer catch, which leaves the temp files in place.
					Directory.Delete(Directory.GetParent(destPathGeneric).FullName,true);
                }
                else
                {
                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"No Records Found for CallID :: " + CallIndex);
                    hasError = true;
                    errorMessage = "No Records Found.";
                }
             }
            catch (Exception ex)
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, ex.Message, "Dispatcher Export Recorded File Failed.");
                errorMessage = "Failed to export.";
                hasError = true;
            }
            // Entries are added only on the records-found path. Adding one here lets
            // SendUINotification, which acts only on tracked calls, report early failures such as
            // "No Records Found." or a failed parameter lookup.
            if (!isTracked)
                lock (m_oCallIndexLock)
                    if (!m_dCallIndex.ContainsKey(callIndex))
                        m_dCallIndex.Add(callIndex, DateTime.Now);
            // If the timer already reported this call, its entry is gone and this call posts
            // nothing, so the UI keeps the timeout 408.
            SendUINotification(hasError ? "408" : "200", callIndex, errorMessage);

            // The timer keeps running while any call is pending; later ticks return early once the
            // dictionary is empty.
            if (PendingCount() == 0)
            {
                timerExport.Stop();
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"Export Record Timer Stoped.");
            }
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Raised every 1000 ms on a thread-pool thread for as long as the timer that fired it
        /// runs.
        /// </summary>
        private void timerExport_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (PendingCount() < 1)
                return;

              m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"Export Timer Started.");

            try
            {
                Dictionary<string, KeyValuePair<string, DateTime>> list;
                // Copies the expired entries into a new dictionary under the lock, so
                // SendUINotification can remove entries without modifying the collection being
                // enumerated. For example, an entry added at time T first qualifies on the first
                // tick after T plus two minutes.
                lock (m_oCallIndexLock)
                    list = m_dCallIndex.Where(r => r.Value < DateTime.Now.AddMinutes(-2)).ToDictionary(t => t.Key);

                foreach (var callIndex in list.Keys)
                {
                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "Timed Out :: callIndex :: " + callIndex, "");
                    // SendUINotification checks the entry again under the lock, so a call that the
                    // export reported in the meantime is skipped.
                    SendUINotification("408", callIndex, "Exporting File has been timedout.");
                }
            }
            catch (Exception ex)
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, ex.Message, "");
            }

            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"Export Timer Ended.");

        }

        /// <summary>
        /// Posts at most one notification per tracked entry, because the check, the post and the
        /// removal all happen under the same lock. For an untracked call index it does nothing.
        /// </summary>
        private void SendUINotification(string strCode, string callIndex, string strmsg)
        {

            try
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                lock (m_oCallIndexLock)
                if (m_dCallIndex.ContainsKey(callIndex))
                {
                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"SendUINotification for CallIndex :: " + callIndex + " and strCode ::" + strCode);
                    CUIEvent event1 = new CUIEvent();
                    event1.m_nEvent = UINotificationEvent.UINotificationEvent_DISPATCHER_EXPORT_STATUS;
                    event1.m_strCode = strCode;
                    event1.m_strCallID = callIndex;
                    event1.m_strStatusString = strmsg;
                    // The UI post runs while the lock is held, so other threads wait on
                    // m_dCallIndex until it returns.
                    CModuleLoader.GetModuleLoader().GetUIInterface().postNotification(event1);

                    // Removal follows the post. If posting throws, the entry stays, and a later
                    // timer tick can send a timeout for it.
                    m_dCallIndex.Remove(callIndex);
                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $" CallID has been removed from m_dCallIndex :: " + callIndex + " and strCode ::" + strCode);
                }

            }
            catch (Exception ex)
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, ex.Message, "");
            }
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Returns the recording's bytes, or null on any failure, including a non-numeric ID and a
        /// value that is not a byte array. Failures are logged at INFO level.
        /// </summary>
        private byte[] GetStreamFromDB(string callIndex, string recordID)
        {
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            byte[] ret = null;
            try
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "GetContentFromDB info ", "CallID :: " + callIndex + " RecordID :: " + recordID);
                Object buffObject = CModuleLoader.GetModuleLoader().GetDBInterface().GetRecordingFile(Convert.ToInt64(callIndex), Convert.ToInt64(recordID));
                // A null object casts to a null array, which the caller treats as no data.
                ret = ((byte[])buffObject);
            }
            catch (Exception ex)
            {
                ret = null;
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ERROR:: Get Content from DB getting error. callID :: " + callIndex + "  RecordID" + recordID + " error msg :: " + ex.Message);
            }
            
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT ::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return ret;
        }

        /// <summary>
        /// Deletes the file if it exists; any error is logged and not rethrown.
        /// </summary>
        private void DeleteFile(string filePath)
        {
            try
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER ::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                this.m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, "", "ERROR ::" + ex.Message);
            }
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT ::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns true when the directory exists or was created, and false on any exception,
        /// without logging. HandleExportRecord does not read the result, so a failure shows up
        /// later when the missing directory is used.
        /// </summary>
        private bool CreateDirectory(string directoryName)
        {
            try
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER ::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }
            catch (Exception )
            {
                return false;
            }
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT ::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return true;
        }

        /// <summary>
        /// A null buffer still creates or truncates the file, leaving it empty.
        /// </summary>
        private void WriteBufferToFile(byte[] callAudioContent, string DestPath)
        {
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // FileMode.Create truncates any existing file with this name. If the write fails,
                // the error is logged and rethrown to the caller.
                using (FileStream fileStream = new FileStream(DestPath, FileMode.Create))
                {
                    if (callAudioContent != null)
                    {
                        fileStream.Write(callAudioContent, 0, callAudioContent.Length);
                    }
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, "", "ERROR ::" + ex.Message);
                throw;
            }
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Runs AmrToWaveConverter.exe from the assembly's folder on one file and throws if it
        /// times out, fails to start, or leaves no output file. Callers catch this per conversion
        /// loop, so the first failing file ends that loop.
        /// </summary>
        private void ConvertAmrnbToWave(string sourcePath, string destinationPath, int exportType)
        {
            try
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER ::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                string converterPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AmrToWaveConverter.exe");

                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo(converterPath);


                // Builds an argument string such as "C:\a b\in.wav" "C:\out\in.amr" 2, quoting
                // both paths so that spaces survive.
                startInfo.Arguments = string.Format("\"{0}\" \"{1}\" {2}", sourcePath, destinationPath, exportType);
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                process.StartInfo = startInfo;
                // Throws if the converter file is missing; the catch below logs and rethrows it.
                process.Start();
                // The converter gets up to 120 seconds per file before it is killed. Killing it
                // throws here, so the calling loop records the error.
                if (!process.WaitForExit(120 * 1000)) // 120sec
                {
                    process.Kill();
                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $" AmrToWaveConverter.exe process has killed. srcPath :: " + sourcePath + " DestPath :: " + destinationPath);
                    throw new TimeoutException("AmrToWaveConverter.exe timed out. srcPath :: " + sourcePath);
                }
                // The exit code is not read; success is judged only by the output file existing.
                if (!File.Exists(destinationPath))
                    throw new IOException("AmrToWaveConverter.exe produced no file. DestPath :: " + destinationPath);

            }
            catch (Exception ex)
            {
                m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", $"ERROR :: AmrToWaveConverter.exe failed. " + ex.Message);
                throw;
            }
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        }

    }
    /// <summary>
    /// Owns the background thread that drains the module-loader queue. InitilaizeGenericLayer must
    /// be called to start it.
    /// </summary>
    public class CGenericLayer
    {
        private System.ComponentModel.BackgroundWorker m_tGenericThread;
        private IModuleLoader m_intfModuleLoader;
        private Disp_QueueWrapper _genericReceiverWrapper;
        private LoggerLayerDLL.ILoggerLayerInterface m_intfLoggerLayer;
        public CGenericLayer()
        {
            m_intfLoggerLayer = LoggerLayerDLL.CLogger.GetLogger();

            m_tGenericThread = new System.ComponentModel.BackgroundWorker();

            // Receives from MODULE_LOADER_QUEUE; the boolean arguments are passed to
            // Disp_QueueWrapper as they stand.
            _genericReceiverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, DispatcherShared.QueueType.MODULE_LOADER_QUEUE), false);

            m_tGenericThread.DoWork += new System.ComponentModel.DoWorkEventHandler(m_tGenericThread_DoWork);
        }

        /// <summary>
        /// BackgroundWorker.RunWorkerAsync throws if the worker is already busy. That exception is
        /// swallowed, so a second start leaves the single running loop in place.
        /// </summary>
        private int StartProcessing()
        {
            try
            {
                m_tGenericThread.RunWorkerAsync();
            }
            catch (Exception)
            { 

            }
            return 0;
        }

        /// <summary>
        /// Never returns. Each pass waits for one message and runs its task to completion before
        /// taking the next, so a long export delays every later message.
        /// </summary>
        private void m_tGenericThread_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_INFO, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_DEBUG, "", "STARTED GENERIC THREAD.");
            System.Threading.Thread.CurrentThread.Name = "Generic Layer";

            // Uses m_intfModuleLoader, which InitilaizeGenericLayer assigns before starting the
            // worker; calling StartProcessing first would fail here.
            m_intfModuleLoader.GetHeartBeatInterface().RegisterThread(new ThreadMonitor("Generic Layer", System.Threading.Thread.CurrentThread));

            while (true)
            {
                try
                {
                    Disp_QueueMessage queueMessage = _genericReceiverWrapper.ReceieveMessage(100);
                    // No message within the receive wait returns null, and the loop simply polls
                    // again.
                    if (queueMessage == null)
                        continue;

                    // A body that is not a CTask throws InvalidCastException, which is logged, and
                    // the loop continues.
                    CTask m_cComand = (CTask)queueMessage.QueueMessageFormat.Body;
                    m_cComand.Execute();
                }
                catch (System.Messaging.MessageQueueException mq)
                {
                    // Receive timeouts surface as IOTimeout and are expected while the queue is
                    // idle, so only other queue errors are logged.
                    if (mq.MessageQueueErrorCode != System.Messaging.MessageQueueErrorCode.IOTimeout)
                    {
                        m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, "", mq.ToString());
                    }
                }
                catch (Exception ex)
                {
                    m_intfLoggerLayer.postLoggertNotification(eLogMesssageType.eLogMesssageType_ERROR, "", ex.ToString());
                }
            }
        }

        public int InitilaizeGenericLayer(IModuleLoader intfModuleHandler)
        {
            // Stored before StartProcessing so the worker thread sees it when it registers with
            // the heartbeat monitor.
            m_intfModuleLoader = intfModuleHandler;
            StartProcessing();

            return 0;
        }
    }


}
