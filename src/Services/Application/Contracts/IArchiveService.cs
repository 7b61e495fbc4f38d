/*
 * Contract for archiving a directory's files to a given save path.
 */
using System.IO;


namespace Services.Application.Contracts
{
    public interface IArchiveService
    {
        void ArchiveDirectoryFiles(DirectoryInfo directoryInfo, string savePath);
    }
}
