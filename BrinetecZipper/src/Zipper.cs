using System;
using System.Collections.Generic;
using System.IO;

namespace Brinetec.Zipper
{
    /// <summary>
    /// Command Zipper Class
    /// Utilizes DotNetZip (Ionic) Library for Zipping Applications and Files
    /// </summary>
    public static class Zipper
    {
        /// <summary>
        /// Creates a Zip File from a folder
        /// </summary>
        /// <param name="sourceDirectory">The Source Folder to zip.</param>
        /// <param name="destinationPath">The destination zip file.</param>
        public static void ZipFolder(string sourceDirectory, string destinationPath)
        {
            try
            {
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                {
                    // 65537000 * 100 = 6,553,700,000 bytes. Only entries larger than this use
                    // parallel deflate; all smaller entries compress on one thread.
                    zip.ParallelDeflateThreshold = 65537000L * 100;
                    zip.AddDirectory(sourceDirectory);
                    zip.Save(destinationPath);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a zip file from a single or set of files
        /// </summary>
        /// <param name="files">List of files and/or folders to be archived.</param>
        /// <param name="archiveFolderStructure">The root or folder structure to maintain during archive.</param>
        /// <param name="destinationPath">The destination zip file.</param>
        public static void ZipFiles(List<string> files, string archiveFolderStructure, string destinationPath)
        {
            try
            {
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                {
                    zip.ParallelDeflateThreshold = 65537000L * 100;
                    // With false, source folder paths are dropped and every file is stored under
                    // archiveFolderStructure, so two files with the same name would collide.
                    zip.AddFiles(files,false,archiveFolderStructure);
                    zip.Save(destinationPath);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Extracts a ZIP file to a folder
        /// </summary>
        /// <param name="sourceZipFile">Zip file to extract from.</param>
        /// <param name="destinationLocation">Extract location.</param>
        public static void UnZip(string sourceZipFile, string destinationLocation)
        {
            try
            {
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(sourceZipFile))
                {
                    // An empty or null destination means the current directory. The root is
                    // resolved once so every entry is compared against the same absolute path.
                    string root = Path.GetFullPath(string.IsNullOrEmpty(destinationLocation) ? "." : destinationLocation);
                    foreach (Ionic.Zip.ZipEntry e in zip)
                    {
                        // Entries are checked one at a time during extraction, so any entries
                        // before a rejected one are already written when the exception is thrown.
                        if (!IsInsideFolder(root, e.FileName))
                        {
                            throw new InvalidDataException("Zip entry '" + e.FileName + "' would be extracted outside of the destination folder.");
                        }
                        e.Extract(destinationLocation, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when the entry resolves to the root itself or anywhere below it, comparing
        /// without regard to case. The separator appended to the root keeps a sibling such as
        /// "C:\out2" from passing for the root "C:\out".
        /// </summary>
        private static bool IsInsideFolder(string root, string entryName)
        {
            string trimmedRoot = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string target = Path.GetFullPath(Path.Combine(root, entryName))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (string.Equals(target, trimmedRoot, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return target.StartsWith(trimmedRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
