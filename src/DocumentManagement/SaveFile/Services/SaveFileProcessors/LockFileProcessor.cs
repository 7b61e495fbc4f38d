/*
 * Save step that asks the file lock service to lock the target path. TryLockFile's outcome is
 * ignored, so the save proceeds whether or not the lock was taken.
 */
using EnsureThat;
using Services.Application.Contracts;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class LockFileProcessor : SaveFileProcessorBase
    {
        private readonly IFileLockService _fileLockService;

        public LockFileProcessor(IFileLockService fileLockService)
        {
            Ensure.That(fileLockService, nameof(fileLockService)).IsNotNull();

            _fileLockService = fileLockService;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            _fileLockService.TryLockFile(@params.FilePath);
        }
    }
}
