/*
 * Wraps DotNetZip to create and unpack zip archives. One method zips a whole directory, one zips a
 * list of files under a single folder inside the archive, and one extracts every entry of an
 * archive into a folder. Each call opens and disposes its own ZipFile, so calls share no state,
 * and exceptions reach the caller.
 */
using System.Collections.Generic;
using Ionic.Zip;
namespace Brinetec.Zipper
{
    public static class Zipper
    {
        public static void ZipFolder(string sourceDirectory,string destinationPath)
        {
            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    // 65537 × 100000 = 6,553,700,000 bytes; entries smaller than this are deflated
                    // on a single thread, so parallel compression is effectively off for ordinary
                    // files.
                    zip.ParallelDeflateThreshold = 65537L*(100000);
                    zip.AddDirectory(sourceDirectory);
                    zip.Save(destinationPath);
                }
            }
            catch
            {
                throw;
            }
        }

        public static void ZipFiles(List<string> files,string archiveFolderStructure, string destinationPath)
        {
            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.ParallelDeflateThreshold = 65537L * (100000);
                    // false drops each file's own directory path, so every file lands flat under
                    // archiveFolderStructure in the archive.
                    zip.AddFiles(files,false, archiveFolderStructure);
                    zip.Save(destinationPath);
                }
            }
            catch
            {
                throw;
            }
        }

        public static void UnZip(string sourceZipFile, string destinationLocation)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(sourceZipFile))
                {
                    foreach (ZipEntry e in zip)
                    {
                        // Files already at the destination are replaced without prompting.
                        e.Extract(destinationLocation, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            catch
            {  
                throw;
            }
        }
    }
}
