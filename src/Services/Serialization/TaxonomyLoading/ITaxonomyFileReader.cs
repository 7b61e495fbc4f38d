/*
 * Opens a named taxonomy file as a stream container. The file is taken from an archive, given by
 * path or open stream, or from a folder.
 */
using System.IO;
using Common;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ITaxonomyFileReader
    {
        StreamContainer ReadFromArchive(string archivePath, string taxonomyFileName);
        StreamContainer ReadFromArchive(Stream archiveStream, string taxonomyFileName);
        StreamContainer ReadFromFolder(string folderPath, string taxonomyFileName);
    }
}
