/*
 * Builds zip archives from a folder or a file list and extracts archives, using DotNetZip; each
 * method disposes its ZipFile via using and rethrows any exception unchanged.
 */
using System.Collections.Generic;
using Ionic.Zip;
using Ionic.Zlib;

namespace Brinetec.Zipper
{
	public static class Zipper

	{
    public static void ZipFolder(string sourceDirectory, string destinationPath)
      {
		  try
		  {
                using (var zip = new ZipFile())
                {
                    // A threshold this large keeps typical entries on single-threaded deflate,
                    // since parallel compression only applies to entries above it.
                    zip.ParallelDeflateThreshold = 6553700000L;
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
            using (var zip = new ZipFile())
            {
                zip.ParallelDeflateThreshold = 6553700000L;
                // False drops each file's own directory path, so every file is placed under
                // archiveFolderStructure instead.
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
            // Files already at the destination are replaced without prompting or raising an error.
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
