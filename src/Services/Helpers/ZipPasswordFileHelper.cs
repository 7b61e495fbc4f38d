using System;
using System.IO;
using System.Xml;

using Ionic.Zip;

namespace Services.Helpers
{
    /// <summary>
    /// Reads and writes the XML entries of a document archive, encrypted with ZipPassword when it
    /// is set. This build holds no archive password, so entries are written and read without one.
    /// </summary>
    public static class ZipPasswordFileHelper
    {
        public static string ZipPassword => null;

        public static ZipFile GetOrCreateZip(string filePath)
        {
            var zip = File.Exists(filePath) ? ZipFile.Read(filePath) : new ZipFile(filePath);
            zip.Password = ZipPassword;
            return zip;
        }

        /// <summary>
        /// Replaces the entry, or adds it, and saves the archive to filePath; write runs while the
        /// archive is saved.
        /// </summary>
        public static void SaveEntryToZip(ZipFile zip, string filePath, string entryName, Action<XmlWriter> write)
        {
            zip.Password = ZipPassword;
            zip.UpdateEntry(entryName, (name, stream) =>
            {
                using (var xmlWriter = XmlWriter.Create(stream))
                {
                    write(xmlWriter);
                }
            });
            zip.Save(filePath);
        }

        public static void SaveEntryToZip(string filePath, string entryName, Action<XmlWriter> write)
        {
            using (var zip = GetOrCreateZip(filePath))
            {
                SaveEntryToZip(zip, filePath, entryName, write);
            }
        }

        public static bool DoesZipContainEntry(ZipFile zip, string entryName)
        {
            return zip.ContainsEntry(entryName);
        }

        public static Stream OpenEntryFromZip(ZipFile zip, string entryName)
        {
            return zip[entryName].OpenReader(ZipPassword);
        }
    }
}
