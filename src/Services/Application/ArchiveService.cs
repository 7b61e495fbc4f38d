/*
 * Packs the files that sit directly in a directory into a new zip archive at a given path. An
 * existing file at that path is checked with the file lock service first. If it is reported
 * locked, an exception is thrown; otherwise it is deleted. The archive is then created, and each
 * file is added under its bare name.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using EnsureThat;
using Services.Application.Contracts;

namespace Services.Application
{
    internal sealed class ArchiveService : IArchiveService
    {
        private readonly IFileLockService _fileLockService;

        public ArchiveService(IFileLockService fileLockService)
        {
            Ensure.That(fileLockService, nameof(fileLockService)).IsNotNull();

            _fileLockService = fileLockService;
        }

        public void ArchiveDirectoryFiles(DirectoryInfo directoryInfo, string savePath)
        {
            // ZipFile.Open in Create mode fails when the target already exists, so the old file
            // has to be removed first.
            DeleteFileIfExists(savePath);
            // GetFiles returns only top-level files, so subdirectories and their contents are not
            // archived.
            ArchiveFiles(directoryInfo.GetFiles(), savePath);
        }

        private void DeleteFileIfExists(string savePath)
        {
            if (!File.Exists(savePath))
            {
                return;
            }

            if (_fileLockService.IsFileLocked(savePath))
            {
                throw new System.InvalidOperationException(
                    $"Cannot delete file {savePath} because it is probably locked by another application.");
            }

            File.Delete(savePath);
        }

        private void ArchiveFiles(IEnumerable<FileInfo> files, string savePath)
        {
            using (var archive = ZipFile.Open(savePath, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    // Entries take the file name without any folder part, so the archive is flat.
                    archive.CreateEntryFromFile(file.FullName, file.Name);
                }
            }
        }
    }
}
