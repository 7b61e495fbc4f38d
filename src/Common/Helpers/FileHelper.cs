/*
 * Checks paths by extension or by existence, and publishes files written to temporary paths by
 * copying them over their destination. PublishArchiveAndDeleteTempFile zips the temporary file
 * into a sibling .zip and publishes that archive. It then deletes the original temporary file.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Common.Helpers
{
   public static class FileHelper
   {
      public static bool IsReport(string path)
      {
         return HasExtension(path, ".rapd");
      }


      public static bool IsTemplate(string path)
      {
         return HasExtension(path, ".rapt");
      }


      public static bool IsZipArchive(string path)
      {
         return HasExtension(path, ".zip");
      }


      public static bool HasExtension(string path, string extension)
      {
         // Path.GetExtension includes the leading dot, so callers pass extensions such as ".zip".
         // The comparison ignores case, so "A.RAPD" counts as a report.
         return string.Equals(Path.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase);
      }


      public static bool IsFile(string path)
      {
         return File.Exists(path);
      }


      public static bool IsFolder(string path)
      {
         return Directory.Exists(path);
      }


      public static void PublishArchiveAndDeleteTempFile(
         string archivePath,
         string tempFilePath,
         string archiveEntryName)
      {
         // For example, "C:\tmp\r.tmp" gives "C:\tmp\r.zip". Update mode opens an archive that
         // already exists at that path, so its earlier entries are kept alongside the new one.
         string tempArchivePath = Path.ChangeExtension(tempFilePath, ".zip");

         using (var archiveFile = ZipFile.Open(tempArchivePath, ZipArchiveMode.Update))
            archiveFile.CreateEntryFromFile(tempFilePath, archiveEntryName);

         // The using block closes the archive before it is copied. The publish call deletes the
         // temporary archive, and the source temporary file is deleted only after that.
         PublishFileAndDeleteTempFile(archivePath, tempArchivePath);

         File.Delete(tempFilePath);
      }


      public static void PublishFileAndDeleteTempFile(string filePath, string tempFilePath)
      {
         // Overwrite is true, so an existing destination is replaced. If the copy throws, the
         // temporary file is left in place.
         File.Copy(tempFilePath, filePath, true);

         File.Delete(tempFilePath);
      }
   }
}
