/*
 * Save step that releases a lock on the document's current FilePath, only when a file exists there
 * and the lock service reports it locked. It reads Document.FilePath, not the target path, so on a
 * save-as its target depends on whether the path-setting step ran before it.
 */
using EnsureThat;
using Services.Application.Contracts;
using System.IO;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class UnlockDocumentFilePathProcessor : SaveFileProcessorBase
    {
        private readonly IFileLockService _fileLockService;

        public UnlockDocumentFilePathProcessor(IFileLockService fileLockService)
        {
            Ensure.That(fileLockService, nameof(fileLockService)).IsNotNull();

            _fileLockService = fileLockService;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            if (File.Exists(@params.Document.FilePath) && _fileLockService.IsFileLocked(@params.Document.FilePath))
            {
                _fileLockService.TryUnlockFile(@params.Document.FilePath);
            }
        }
    }
}
