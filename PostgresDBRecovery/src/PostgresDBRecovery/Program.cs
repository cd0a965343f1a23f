/*
 * Console tool that gets a PostgreSQL Windows service running again. Main first tries to start the
 * service, and only restores if that fails. Restoring optionally extracts a PostgresBinaries.zip
 * shipped next to the executable, kills running Postgres processes, deletes postmaster.pid in the
 * data folder, and copies the extracted binaries over the installed bin folder; then the service
 * is tried again. The install location comes from the registry, and AddProcessesToClose must fill
 * the static process-name list before any termination runs. If the second start also fails, the
 * user is offered a forced Windows restart.
 */
using System;
using System.IO;
using System.ServiceProcess;
using Brinetec.Zipper;
using Microsoft.Win32;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using DispatcherShared;
using System.Windows.Forms;

namespace PostgresDBRecovery
{
    class Program
    {
        /// <summary>
        /// Used both as the Windows service name and as the registry subkey under
        /// PostgreSQL\Installations that holds the install's base directory.
        /// </summary>
        private const string PostgresServiceName = "postgresql-9.1";
        private const string Postmaster = "postmaster.pid";
        /// <summary>
        /// Fallback process names, used only when no extracted binaries folder exists to list
        /// executables from.
        /// </summary>
        private static List<string> _postgresProcesses = new List<string>();

        static void Main(string[] args)
        {
            try
            {
                AddProcessesToClose();

                // CheckService returns 0 when the service was already running or started within a
                // minute, so no repair is needed.
                if (CheckService(PostgresServiceName) == 0)
                {
                    Console.WriteLine("Done...... Press any key to exit.");
                    return;
                }

                RestorePostgres();

                // Any non-zero result (1 not running, -1 start threw) means the repair alone did
                // not bring the service up.
                if (CheckService(PostgresServiceName) != 0)
                {
                    DialogResult result = MessageBox.Show("Windows Restart Required For Postgres To Work. Do You Want To Restart?", "Restart Required.", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (result == DialogResult.Yes)
                    {
                        Restart();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                // Keeps the console open on every path, including the early return, until the user
                // enters a line.
                Console.ReadLine();
            }

        }

        public static void RestorePostgres()
        {
            try
            {
                string binariesExtractedPath = string.Empty;
                string postgresCurrentInstalledBinariesPath = string.Empty;
                string installedDataPath = string.Empty;
                string PostgresZipFilePath = string.Empty;

                // Both the zip and its extraction folder sit beside the executable; ReadRegistry
                // is queried once for each derived install path.
                binariesExtractedPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PostgresBinaries");
                PostgresZipFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PostgresBinaries.zip");
                postgresCurrentInstalledBinariesPath = Path.Combine(ReadRegistry(), "bin");
                installedDataPath = Path.Combine(ReadRegistry(), "data");

                if (File.Exists(PostgresZipFilePath))
                {
                    Console.WriteLine("Unzipping binaries.....");
                    Zipper.UnZip(PostgresZipFilePath, binariesExtractedPath);
                    Console.WriteLine("Unzipping completed.");

                    Console.WriteLine("Stopping Postgres.....");
                    // Runs after extraction so processes are matched against the executables in
                    // the new binaries folder; they are stopped before their installed files are
                    // overwritten.
                    TerminatePostgresInstances(binariesExtractedPath);
                    Console.WriteLine("Postgres stopped");

                    Console.WriteLine("Deleting postmaster.....");
                    // A postmaster.pid left behind by a killed server can stop PostgreSQL from
                    // starting, so it is removed once the processes are gone.
                    DeletePostmaster(Path.Combine(installedDataPath, Postmaster));
                    Console.WriteLine("Postmaster deleted");
                 
                    Console.WriteLine("Restoring Postgres.....");
                    if (!string.IsNullOrEmpty(postgresCurrentInstalledBinariesPath))
                    {
                        if (Directory.Exists(binariesExtractedPath))
                        {
                            ReplaceExistingPostgresqlBinaries(new DirectoryInfo(binariesExtractedPath), new DirectoryInfo(postgresCurrentInstalledBinariesPath));
                            if ((Directory.Exists(binariesExtractedPath)))
                            {
                                // The extracted copy is only a staging area and is removed after
                                // copying.
                                Directory.Delete(binariesExtractedPath, true);
                            }
                            Console.WriteLine("Done...... Press any key to exit.");
                        }
                    }
                    else
                    {
                        Console.WriteLine("Postgresql is not installed or Postgresql is corrupted.");
                    }
                }
                else
                {
                  
                    Console.WriteLine("Stopping Postgres.....");
                    // Without a zip the extraction folder normally does not exist, so termination
                    // falls back to the fixed process-name list.
                    TerminatePostgresInstances(binariesExtractedPath);
                    Console.WriteLine("Postgres stopped");

                    Console.WriteLine("Deleting postmaster.....");
                    DeletePostmaster(Path.Combine(installedDataPath, Postmaster));
                    Console.WriteLine("Postmaster deleted");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static int CheckService(string serviceName)
        {
            int returnValue = 0;
            ServiceController oController = new ServiceController();

            try
            {
                oController.MachineName = ".";
                oController.ServiceName = serviceName;

                // Start is attempted only if the service is not already running; WaitForStatus
                // throws on timeout, which is reported as -1, the same as a missing service or a
                // failed start.
                if (oController.Status != ServiceControllerStatus.Running)
                {
                    oController.Start();
                    oController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1));
                }
                if (oController.Status != ServiceControllerStatus.Running)
                {
                    returnValue = 1;
                }
            }
            catch (Exception)
            {
                returnValue = -1;
            }
            finally
            {
                oController.Dispose();
            }

            return returnValue;
        }

        private static void DeletePostmaster(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private static void AddProcessesToClose()
        {
            _postgresProcesses.Add("postgres");
            _postgresProcesses.Add("pg_ctl");
        }

        private static void TerminatePostgresInstances(string currentDirectory)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(currentDirectory);
            
            if (Directory.Exists(currentDirectory))
            {
                FileInfo[] fileInfo = directoryInfo.GetFiles("*.exe");
                foreach (FileInfo file in fileInfo)
                {
                    TerminateProcess(Path.GetFileNameWithoutExtension(file.Name));
                }
            }
            else
            {
                foreach (string pName in _postgresProcesses)
                {
                    TerminateProcess(pName);
                }
            }
        }

        private static void TerminateProcess(string procName)
        {
            // Names are matched without the .exe extension, which is why callers strip it; every
            // matching process is killed.
            Process[] localById = Process.GetProcessesByName(procName);
            foreach (Process process in localById)
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
        }

        private static void Restart()
        {
            using (var proc = new Process())
            {
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo.FileName = @"cmd";
                // Forced reboot after a 5-second delay; -f closes running applications without
                // prompting.
                proc.StartInfo.Arguments = "/C shutdown -f -r -t 5";
                proc.Start();
            }
        }

        /// <summary>
        /// Copies all files from one directory into another, overwriting any files that might exist
        /// </summary>
        public static void ReplaceExistingPostgresqlBinaries(DirectoryInfo source, DirectoryInfo target)
        {
            /* Create targets directories if they do not exist */
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            // Existing files of the same name are overwritten; files present only in the target
            // are left alone.
            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
            }

            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory returns the folder even if it already exists, so the
                // recursion walks the whole source tree level by level.
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                ReplaceExistingPostgresqlBinaries(diSourceSubDir, nextTargetSubDir);
            }
        }

        public static string ReadRegistry()
        {
            RegistryKey registryKey;
            string baseDirectory = string.Empty;

            // On 64-bit Windows the key is read from Wow6432Node, the 32-bit registry view; Base
            // Directory is the root that holds bin and data.
            if (OsVersionHelper.Is64BitOperatingSystem())
            {
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\PostgreSQL\Installations\" + PostgresServiceName, false);
                baseDirectory = (string)registryKey.GetValue("Base Directory");
            }
            else
            {
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PostgreSQL\Installations\" + PostgresServiceName, false);
                baseDirectory = (string)registryKey.GetValue("Base Directory");
            }

            return baseDirectory;
        }

    }
}
