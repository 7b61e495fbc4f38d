/*
 * Holds a file open for reading with read-only sharing, so other processes can read it but not
 * write or delete it until the lock is released.
 */
using System;
using System.IO;
using EnsureThat;

namespace Services.Application
{
    internal sealed class FileLock
    {
        private readonly FileStream _lockedStream;

        public FileLock(string filePath)
        {
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();

            try
            {
                _lockedStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception)
            {
                // Any open failure, such as a missing file, is swallowed and leaves no handle, so
                // ReleaseLock then does nothing.
                _lockedStream = null;
            }
        }

        public void ReleaseLock()
        {
            _lockedStream?.Dispose();
        }
    }
}
