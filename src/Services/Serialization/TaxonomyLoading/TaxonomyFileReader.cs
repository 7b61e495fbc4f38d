/*
 * Opens a named taxonomy file as a read-only stream, either from a zip archive given by path or
 * stream, or from a folder. The result is wrapped in a StreamContainer, which for archives also
 * holds the archive.
 */
using System.IO;
using System.IO.Compression;
using Common;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class TaxonomyFileReader : ITaxonomyFileReader
    {
        public StreamContainer ReadFromArchive(string archivePath, string taxonomyFileName)
        {
            var archive = new ZipArchive(File.Open(archivePath, FileMode.Open, FileAccess.Read, FileShare.Read));
            // If reading the entry fails, the archive and the file stream it wraps are disposed
            // and the exception rethrown. On success, the container owns them.
            try
            {
                return ReadFromArchive(archive, taxonomyFileName);
            }
            catch
            {
                archive.Dispose();
                throw;
            }
        }

        public StreamContainer ReadFromArchive(Stream archiveStream, string taxonomyFileName)
        {
            return ReadFromArchive(new ZipArchive(archiveStream), taxonomyFileName);
        }

        private StreamContainer ReadFromArchive(ZipArchive archive, string taxonomyFileName)
        {
            // GetEntry returns null for an unknown name, so Open fails here.
            return new StreamContainer(archive.GetEntry(taxonomyFileName).Open(), archive);
        }

        public StreamContainer ReadFromFolder(string folderPath, string taxonomyFileName)
        {
            // FileShare.Read lets other readers open the same file at the same time.
            return new StreamContainer(File.Open(Path.Combine(folderPath, taxonomyFileName), FileMode.Open, FileAccess.Read, FileShare.Read));
        }
    }
}
