/*
 * Makes sure the bundled PostgreSQL server under the installation's pgsql folder is started and
 * answering, then reads the map and application versions from it into Helper. CheckDBAccessibility
 * runs pg_ctl start on port 5439, waits, and then runs pg_ctl status. The output and error streams
 * are collected into two static strings by event handlers, and CheckIfServerIsRunning turns those
 * strings into running, not running or unknown. Failures are recorded on the component and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using DispatcherShared;

namespace DispatchValidator
{
    public static class PostgresValidator
    {
        /// <summary>
        /// The stream handlers fill these buffers line by line without separators.
        /// GetPostgresStatus resets both before each status run.
        /// </summary>
        private static string _error = string.Empty;
        private static string _output = string.Empty;

        public static void Validate(ComponentDetail componentDetail)
        {
            try
            {
                CheckDBAccessibility();               
                // The database's map and application versions build the map index address and
                // the upload key of the second pass.
                Dictionary<string, string> settings = new DBLayer(SharedProperties.PGConnectionString, DBConnectionTypes.NpgSQL).GetSettings();
                // When a name is missing, TryGetValue sets the field to null rather than leaving
                // it unchanged. AmezonS3Service then drops the version segment from its key.
                settings.TryGetValue("MAPVERSION", out Helper.Mapversion);
                settings.TryGetValue("CURRENTAPPLICATIONVERSION", out Helper.Appversion);
            }
            catch (Exception ex)
            {
                componentDetail.IsValid = false;
                componentDetail.ErrorMessage = ex.ToString();
                throw;    
            }
        }
        /// <summary>
        /// Waits up to one minute for a stopping service to stop, then starts a stopped service and
        /// waits up to one more minute for Running. WaitForStatus throws when a wait times out.
        /// </summary>
        private static void CheckService()
        { 
            try
            {
                ServiceController serviceController = new ServiceController("postgresql-9.1", ".");
                if (serviceController.Status == ServiceControllerStatus.StopPending)
                {
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 1, 0));
                }
                if (serviceController.Status == ServiceControllerStatus.Stopped)
                {
                    serviceController.Start();
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 1, 0));
                }
            }
            catch (Exception ex)
            {	
                throw;
            }
        }

        private static void CheckDBAccessibility()
        { 
            try
            {
                string postgresPath = Path.Combine(Helper.InstallationPath, "pgsql");
                string binPath = Path.Combine(postgresPath, "bin");
                string dataPath = Path.Combine(postgresPath, "data");
                StartPostgres(postgresPath);
                bool? isRunning = GetPostgresStatus(binPath, dataPath);
                // A null status means pg_ctl wrote to its error stream. Neither branch runs in
                // that case, and no exception is raised.
                if (isRunning.HasValue)
                {
                    if (isRunning.GetValueOrDefault() == false && isRunning.HasValue)
                    {
                        throw new Exception("Unable to start data.");
                    }
                    else if (isRunning.GetValueOrDefault() == true && isRunning.HasValue)
                    {
                    }
                    else
                    {
                        throw new Exception("Unable to get status");
                    }
                }
            }
            catch (Exception ex)
            {	
                throw;
            }
        }


        private static void StartPostgres(string postgresPath)
        {
            string binPath = Path.Combine(postgresPath, "bin");
            string dataPath = Path.Combine(postgresPath, "data");
            // The command is pg_ctl -D "<install>\pgsql\data" -w -l logfile -o "-F -p 5439" start.
            // Here -w waits for startup, -l writes the server log to a file named logfile, and -o
            // passes -F (fsync off) and the port to the server. The exit code is not checked, so a
            // server that is already running still goes on to the status check.
            RunPostgresUtility("pg_ctl", "-D \"" + dataPath + "\" -w -l logfile -o \"-F -p " + 5439 + "\" start", binPath);
            // Gives the server 2 s to settle before its status is read.
            Thread.Sleep(2000);
        }

        private static bool? GetPostgresStatus(string binPath, string dataPath)
        {
            try
            {
                // Environment variables set here are inherited by the child process started below.
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = SharedProperties.GetPostgresTool("pg_ctl");
                psi.Arguments = "status -D \"" + dataPath + "\"";
                psi.CreateNoWindow = false;
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                _error = string.Empty;
                _output = string.Empty;
                using (Process proc = new Process())
                {
                    proc.OutputDataReceived += new DataReceivedEventHandler(proc_OutputDataReceived);
                    proc.ErrorDataReceived += new DataReceivedEventHandler(proc_ErrorDataReceived);
                    proc.StartInfo = psi;
                    proc.Start();
                    // Asynchronous reading can begin only after Start. The parameterless
                    // WaitForExit also waits for both redirected streams to reach their end, so
                    // the buffers are complete before they are checked.
                    proc.BeginOutputReadLine();
                    proc.BeginErrorReadLine();
                    proc.WaitForExit();
                    int code = proc.ExitCode;
                }
            }
            catch (Exception ex)
            {	
                throw;
            }

            return CheckIfServerIsRunning();
        }

        static void proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // e.Data is null when the stream ends, and appending null adds nothing.
            _error += e.Data;
        }

        static void proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            _output += e.Data;
        }

        /// <summary>
        /// Any text on stderr gives null. Otherwise the server counts as running only if the status
        /// output mentions 5439: output that includes "-p 5439" gives true, and output without it
        /// gives false.
        /// </summary>
        private static bool? CheckIfServerIsRunning()
        {
            if (string.IsNullOrEmpty(_error))
            {
                if (!_output.Contains("5439"))
                    return false;
                else
                    return true;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns -1 without starting anything when the path argument is null or empty, and
        /// otherwise returns the tool's exit code. The executable comes from
        /// SharedProperties.GetPostgresTool, so this argument is checked only for emptiness.
        /// </summary>
        private static int RunPostgresUtility(string utilityName, string strArguments, string postgresPath)
        {
            try
            {
                int exitCode = -1;
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                ProcessStartInfo psi = new ProcessStartInfo();
                {
                    if (string.IsNullOrEmpty(postgresPath))
                        return -1;

                    psi.FileName = SharedProperties.GetPostgresTool(utilityName);
                    psi.Arguments = strArguments;
                    psi.UseShellExecute = false;
                    psi.CreateNoWindow = true;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    using (Process proc = new Process())
                    {
                        proc.StartInfo = psi;
                        proc.Start();
                        // WaitForExit has no timeout here, so a tool that never exits blocks
                        // validation.
                        proc.WaitForExit();

                        exitCode = proc.ExitCode;
                    }
                }
                return exitCode;
            }
            catch (Exception ex)
            {	
                throw;
            }
        }

    }
}
