/*
 * Exports one recorded call from the database to a user-chosen folder on the Windows client, as
 * WAV or AMR files. HandleExportRecord reads the call's rows and writes each recording blob into a
 * per-call temp folder beside the executable. It then runs AmrToWaveConverter.exe on each file
 * into a WAV or AMR subfolder, copies the results to the destination and deletes the temp folder.
 * A static dictionary, guarded by one static lock object, maps each in-flight call index to its
 * start time and is shared by all handlers and their timers. A one-second timer reports entries
 * older than two minutes as timed out, and SendUINotification removes the entry before showing a
 * message box, so whichever of the timer and the export gets there first reports the call, and the
 * export's loops stop once the entry is gone.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Timers;
using System.Diagnostics;
using System.Linq;

namespace ArchivalViewer
{
   public class CExportHandler
    {
        /// <summary>
        /// This is static and shared by every handler. Only the first constructor creates it, so
        /// call indexes tracked by an earlier handler are kept.
        /// </summary>
        private static Dictionary<string, DateTime> m_dCallIndex;
        /// <summary>
        /// Being static, this lock serializes access to the shared dictionary across all handler
        /// instances, not just within one.
        /// </summary>
        private static readonly object m_oCallIndexLock = new object();
        public string CallIndex, Prefix;
        private ResourceManager _resourceMgr;
        private Logger _logger;
        private DbLayer _dbLayer;
        /// <summary>
        /// Column of the first recording row whose value, converted to local time, forms the second
        /// half of every export file name.
        /// </summary>
        private string m_strStartTimeStampColumn = "StartTimeStamp";
        /// <summary>
        /// Gives underscore-separated date parts followed by a time with no separators, so a start
        /// time of 09:05:03 ends the name in 090503.
        /// </summary>
        private string m_strStartTimeFormat = "yyyy_MM_dd_HHmmss";
        /// <summary>
        /// Appended only to the destination name in the copy log line; the copied file keeps its
        /// own extension.
        /// </summary>
        private string m_strExportFileSuffix = ".wav";

        /// <summary>
        /// Logger and DbLayer come from their shared singletons; only the resource manager, which
        /// supplies the message-box texts, is per handler.
        /// </summary>
        public CExportHandler(ResourceManager resourceMgr)
        {
            _resourceMgr = resourceMgr;
            _logger = Logger.Instance;
            _dbLayer = DbLayer.DbInstance;
            // Only the first handler creates the set, so in-flight exports of other instances are kept.
            lock (m_oCallIndexLock) { if (m_dCallIndex == null) m_dCallIndex = new Dictionary<string, DateTime>(); }
        }

        // Export Handle on Windows Client
        public void HandleExportRecord(string callIndex, string filePrefix, string exportFolderPath, ExportFileType exportType)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            bool bError = false;
            bool bTracked = false;
            // Each export gets its own timer, but every timer scans the same static dictionary, so
            // any running timer can report another handler's timed-out call.
            System.Timers.Timer timerExport = new System.Timers.Timer();
            timerExport.Interval = 1000;
            timerExport.Elapsed += timerExport_Elapsed;
            string strMsg = string.Empty;
            // Numbers the per-channel files from 1 and grows only when a blob was written, so a
            // row with no data leaves no gap: three rows with an empty middle one give _1 and _2.
            int RecID = 1;
            try
            {
                string strDestination = exportFolderPath, strFileName = string.Empty;
                // All three temp folders sit under ArchivalTempFiles/<callIndex> beside the
                // executing assembly: GENERIC holds raw blobs, AMR and WAV hold converted output.
                // Keying by call index keeps exports of different calls apart.
                string strTempWaveFilePath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ArchivalTempFiles"), callIndex), "GENERIC");
                string strTempAmrFilePath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ArchivalTempFiles"), callIndex), "AMR");
                string strTempWaveExportFilePath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ArchivalTempFiles"), callIndex), "WAV");
                string strSuffix = string.Empty;

                // A call index that is not numeric throws here and lands in the outer catch, which
                // reports the failure.
                System.Data.DataTable dt = _dbLayer.GetRecordingDetails(Convert.ToInt64(callIndex));
                // A null table or no rows skips all file work and reports a failure with the
                // message "No Records Found."
                if (dt != null && dt.Rows.Count > 0)
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, "Call ID :: " + callIndex + " Records Count :: " + dt.Rows.Count);

                    // More than one row means one recording per channel, and each then gets a
                    // numbered file name.
                    bool isMultichannel = dt.Rows.Count > 1 ? true : false;
                    // Both branches build the same base name from the first row's start time; only
                    // the suffix differs.
                    if (exportType == ExportFileType.WAV)
                    {
                        strSuffix = ".wav";
                        strFileName = filePrefix + "_" + Convert.ToDateTime(dt.Rows[0][m_strStartTimeStampColumn]).ToLocalTime().ToString(m_strStartTimeFormat);
                    }
                    else
                    {
                        strSuffix = ".amr";
                        strFileName = filePrefix + "_" + Convert.ToDateTime(dt.Rows[0][m_strStartTimeStampColumn]).ToLocalTime().ToString(m_strStartTimeFormat);
                    }

                    _logger.WriteLog(eLogMesssageType.DEBUG, "File Name :: " + strFileName);

                    CreateDirectory(strTempWaveFilePath);
                    // Add throws if this call index is already tracked, as with a second export of
                    // the same call still running; that goes to the outer catch as a failed
                    // export. bTracked is set only after a successful Add.
                    lock (m_oCallIndexLock) { m_dCallIndex.Add(callIndex, DateTime.Now); }
                    bTracked = true;
                    // The timer starts only once the call is tracked, so the two-minute limit
                    // counts from here.
                    timerExport.Start();
                    _logger.WriteLog(eLogMesssageType.DEBUG, "Export Timer Started.");

                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        // GetStreamFromDB returns null instead of throwing, so a missing or
                        // unreadable blob only skips that row.
                        byte[] callAudioContent = GetStreamFromDB(callIndex, row["RecorderID"].ToString());
                        if (callAudioContent != null)
                        {
                            string strFilePath = string.Empty;
                            // Multichannel files use the export suffix (prefix_time_1.amr for an
                            // AMR export); a single recording gets .wav whatever the export type.
                            strFilePath = isMultichannel ? System.IO.Path.Combine(strTempWaveFilePath, strFileName + "_" + RecID.ToString()) + strSuffix : System.IO.Path.Combine(strTempWaveFilePath, strFileName + ".wav");
                            _logger.WriteLog(eLogMesssageType.DEBUG, "Start to Write Buffer To File. File Name :: " + strFilePath);
                            // WriteBufferToFile rethrows, so a write failure abandons the
                            // remaining rows and the conversion through the outer catch.
                            WriteBufferToFile(callAudioContent, strFilePath);
                            _logger.WriteLog(eLogMesssageType.DEBUG, "End to Write Buffer To File. File Name :: " + strFilePath);
                            RecID++;
                        }
                        else { _logger.WriteLog(eLogMesssageType.DEBUG, "No Data Found for RecordID :: " + row["RecorderID"].ToString()); }
                    }

                    // A conversion failure in either branch only sets bError and falls through to
                    // the copy step, which still copies whatever was converted before it.
                    if (exportType == ExportFileType.AMR)
                    {
                        _logger.WriteLog(eLogMesssageType.DEBUG, "Export Type is Wave for CallID :: " + callIndex);

                        try
                        {
                            CreateDirectory(strTempAmrFilePath);
                            string[] strFiles = Directory.GetFiles(strTempWaveFilePath);
                            foreach (string strFile in strFiles)
                            {
                                // Once the timer has reported this call its entry is gone, and the
                                // remaining files are skipped.
                                lock (m_oCallIndexLock) { if (!m_dCallIndex.ContainsKey(callIndex)) break; }
                                // Output keeps the source file name with its extension switched to
                                // .amr.
                                string strExportFilePath = System.IO.Path.ChangeExtension(System.IO.Path.Combine(strTempAmrFilePath, System.IO.Path.GetFileName(strFile)), ".amr");
                                _logger.WriteLog(eLogMesssageType.DEBUG, "Start Convert to AMR. src File Name :: " + strTempAmrFilePath + " Dest File Name :: " + System.IO.Path.GetFileName(strFile));

                                // A hung converter is waited on for up to two minutes, about the
                                // timer's limit, so the timer usually reports the timeout before
                                // this throws.
                                ConvertAmrnbToWave(strFile, strExportFilePath, 2);
                                _logger.WriteLog(eLogMesssageType.DEBUG, "End Convert to AMR. src File Name :: " + strTempAmrFilePath + " Dest File Name :: " + System.IO.Path.GetFileName(strFile));
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.WriteLog(eLogMesssageType.ERROR, e.Message);
                            bError = true;
                        }
                    }
                    else if (exportType == ExportFileType.WAV)
                    {
                        _logger.WriteLog(eLogMesssageType.DEBUG, "Export Type is Wave for CallID :: " + callIndex);
                        try
                        {
                            // The WAV output keeps the source file name unchanged, so each
                            // converted file has the same name in the WAV folder as in GENERIC.
                            CreateDirectory(strTempWaveExportFilePath);
                            string[] strFiles = Directory.GetFiles(strTempWaveFilePath);
                            foreach (string strFile in strFiles)
                            {
                                lock (m_oCallIndexLock) { if (!m_dCallIndex.ContainsKey(callIndex)) break; }
                                _logger.WriteLog(eLogMesssageType.DEBUG, "Start to Convert AMR to WAV. src File Name :: " + strTempWaveExportFilePath + " Dest File Name :: " + System.IO.Path.GetFileName(strFile));
                                // The stored recording is AMR: mode 1 converts it to WAV in the
                                // WAV folder (mode 2 gives AMR, as the console's export does).
                                ConvertAmrnbToWave(strFile, System.IO.Path.Combine(strTempWaveExportFilePath, System.IO.Path.GetFileName(strFile)), 1);
                                _logger.WriteLog(eLogMesssageType.DEBUG, "End to Convert AMR to WAV. src File Name :: " + strTempWaveExportFilePath + " Dest File Name :: " + System.IO.Path.GetFileName(strFile));
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.WriteLog(eLogMesssageType.ERROR, e.ToString());
                            bError = true;
                        }
                    }
                    
                    //Copy from Temp Location to user defined folder and Delete all temp files and folder.
                    string[] exportFiles = Directory.GetFiles(exportType == ExportFileType.AMR ? strTempAmrFilePath : strTempWaveExportFilePath);
                    // Copies overwrite same-named files in the destination; if the call timed out
                    // meanwhile, copying stops but the temp folder below is still removed.
                    foreach (String exportFile in exportFiles)
                    {
                        lock (m_oCallIndexLock) { if (!m_dCallIndex.ContainsKey(callIndex)) break; }
                        System.IO.File.Copy(exportFile, System.IO.Path.Combine(strDestination, System.IO.Path.GetFileName(exportFile)), true);
                        _logger.WriteLog(eLogMesssageType.DEBUG, "End :: Copy File from src to dest. Src ::" + strDestination + "  Dest :: " + System.IO.Path.Combine(strDestination, System.IO.Path.GetFileName(exportFile) + m_strExportFileSuffix));
                    }
                    // Deletes the parent of GENERIC, the whole per-call folder with its AMR and
                    // WAV subfolders. If this throws, the outer catch reports a failure even
                    // though files may already have been copied.
                    Directory.Delete(Directory.GetParent(strTempWaveFilePath).FullName, true);
                }
                else
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, "No Records Found for CallID :: " + callIndex);
                    bError = true;
                    strMsg = "No Records Found.";
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
                strMsg = "Failed to export.";
                bError = true;
            }
            // Any value other than "200" gives the failure box. If a timeout was already reported,
            // the entry is gone and this call shows nothing. A failure before the entry was added
            // adds it here, so that the failure is still shown.
            if (!bTracked)
                lock (m_oCallIndexLock) { if (!m_dCallIndex.ContainsKey(callIndex)) m_dCallIndex.Add(callIndex, DateTime.Now); }
            SendUINotification(bError ? "408" : "200", callIndex, strMsg);
            // The timer stops only when no call of any handler is still tracked; while other
            // exports remain, this one keeps ticking.
            if (m_dCallIndex.Count == 0)
            {
                timerExport.Stop();
                _logger.WriteLog(eLogMesssageType.DEBUG, "Export Record Timer Stoped.");
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Runs on a thread-pool thread every second and returns at once when nothing is tracked.
        /// </summary>
        private void timerExport_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (m_dCallIndex.Count < 1) return;
            _logger.WriteLog(eLogMesssageType.DEBUG, "Export Timer Started.");
            try
            {
                Dictionary<string, KeyValuePair<string, DateTime>> timedoutCalls;
                // An entry added 121 seconds ago passes this filter. Matching calls are copied
                // into a snapshot under the lock and reported outside it, so SendUINotification's
                // removals do not change the collection being enumerated.
                lock (m_oCallIndexLock) { timedoutCalls = m_dCallIndex.Where(r => r.Value < DateTime.Now.AddMinutes(-2)).ToDictionary(t => t.Key); }
                foreach (string callIndex in timedoutCalls.Keys)
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, "Timed Out :: callIndex :: " + callIndex);
                    // A call already reported by its export since the scan is skipped inside
                    // SendUINotification, so no second box appears.
                    SendUINotification("408", callIndex, "Exporting File has been timedout.");
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "Export Timer Ended.");
        }

        /// <summary>
        /// Shows at most one message per in-flight call index. Removing the entry is what makes
        /// the later loop checks and any later notifications skip it.
        /// </summary>
        private void SendUINotification(string strCode, string callIndex, string strmsg)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                bool bTracked;
                // Remove returns false when the entry was never added or already reported, and
                // then only the log lines run.
                lock (m_oCallIndexLock) { bTracked = m_dCallIndex.Remove(callIndex); }
                if (bTracked)
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, "SendUINotification for CallIndex :: " + callIndex + " and strCode ::" + strCode);
                    if (strCode == "200")
                    {
                        // Message and caption texts come from the resource manager given to the
                        // constructor, looked up by these resource names.
                        MessageBox.Show(_resourceMgr.GetString("txtExportRecordFileSuccess"), _resourceMgr.GetString("txtExportRecordFileCaption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        MessageBox.Show(_resourceMgr.GetString("txtExportRecordFileFailure"), _resourceMgr.GetString("txtExportRecordFileCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // The entry was removed before the message box opened, because
                    // MessageBox.Show blocks until it is closed.
                    _logger.WriteLog(eLogMesssageType.DEBUG, " CallID has been removed from m_dCallIndex :: " + callIndex + " and strCode ::" + strCode);
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        // method will return all call content.
        private byte[] GetStreamFromDB(string callIndex, string recordID)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            byte[] data = null;
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, "GetContentFromDB info CallID :: " + callIndex + " RecordID :: " + recordID);
                // Both ids go through Convert.ToInt64 and the result is cast to byte[]; a
                // non-numeric id, a database error or a value that is not a byte array all end in
                // the catch and give null.
                object ret = _dbLayer.GetRecordingFile(Convert.ToInt64(callIndex), Convert.ToInt64(recordID));
                data = (byte[])ret;
            }
            catch (Exception e)
            {
                data = null;
                _logger.WriteLog(eLogMesssageType.DEBUG, "ERROR:: Get Content from DB getting error. callID :: " + callIndex + "  RecordID" + recordID + " error msg :: " + e.Message);
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return data;
        }

        /// <summary>
        /// Removes the file only if it exists and logs, rather than throws, any failure.
        /// </summary>
        private void DeleteFile(string filePath)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (File.Exists(filePath)) File.Delete(filePath);
            }
            catch (Exception e)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, "ERROR ::" + e.Message);
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns false instead of throwing and then skips the exit log. HandleExportRecord
        /// ignores the result, so a folder that could not be made shows up as a later write, list
        /// or copy error.
        /// </summary>
        private bool CreateDirectory(string directoryName)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (!Directory.Exists(directoryName))
                    Directory.CreateDirectory(directoryName);
            }
            catch (Exception)
            {
                return false;
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return true;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file of the same name, and a null buffer leaves an
        /// empty file. Errors are logged and rethrown to the caller.
        /// </summary>
        private void WriteBufferToFile(byte[] callAudioContent, string DestPath)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                using (FileStream fs = new FileStream(DestPath, FileMode.Create))
                {
                    if (callAudioContent != null)
                        fs.Write(callAudioContent, 0, callAudioContent.Length);
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, "ERROR ::" + e.Message);
                throw;
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Runs AmrToWaveConverter.exe from the assembly's folder, hidden and without the shell,
        /// with the quoted source and destination paths and the mode number as arguments. Success
        /// means the process ending within 120000 ms (two minutes) and the destination file
        /// existing.
        /// </summary>
        private void ConvertAmrnbToWave(string sourcePath, string destinationPath, int exportType)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                string exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AmrToWaveConverter.exe");
                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo(exePath);
                startInfo.Arguments = string.Format("\"{0}\" \"{1}\" {2}", sourcePath, destinationPath, exportType);
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                process.StartInfo = startInfo;
                process.Start();

                // Occasionally, AMRToWaveConverter process is not able to exit.
                if (process.WaitForExit(120000) == false)
                {
                    // Kill stops the hung converter before the timeout is thrown to the caller.
                    process.Kill();
                    _logger.WriteLog(eLogMesssageType.DEBUG, "AmrToWaveConverter.exe process has killed. srcPath :: " + sourcePath + " DestPath :: " + destinationPath);
                    throw new TimeoutException("AmrToWaveConverter.exe timed out. srcPath :: " + sourcePath);
                }
                // A process that exits but writes no output file is treated as a failure as well.
                if (!File.Exists(destinationPath))
                    throw new IOException("AmrToWaveConverter.exe produced no file. DestPath :: " + destinationPath);
            }
            catch (Exception ex)
            {
                // Any failure to start or wait on the process is logged here and passed on to the
                // caller, which marks the export as failed.
                _logger.WriteLog(eLogMesssageType.DEBUG, "ERROR :: AmrToWaveConverter.exe failed. " + ex.Message);
                throw;
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
