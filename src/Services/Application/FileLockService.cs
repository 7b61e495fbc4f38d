/*
 * Tracks files this process holds open through FileLock, and reports whether a file is locked
 * either by such a hold or by another process. TryLockFile and TryUnlockFile add and remove
 * entries keyed by the exact path string. IsFileLocked checks that map before probing the file on
 * disk.
 */
using System.Collections.Generic;
using System.IO;
using EnsureThat;
using Services.Application.Contracts;

namespace Services.Application
{
    /// <summary>
    ///   Service that allows to lock and unlock files within application.
    /// </summary>
    internal sealed class FileLockService : IFileLockService
    {
        private const int SharingViolationErrorCode = 0x20;
        private const int LockViolationErrorCode = 0x21;

        /// <summary>
        /// Keys use the default case-sensitive comparison, so two spellings of the same path get
        /// separate entries.
        /// </summary>
        private readonly IDictionary<string, FileLock> _fileLockInfo = new Dictionary<string, FileLock>();

        /// <summary>
        ///   Locks file.
        /// </summary>
        /// <param name="filePath">
        ///   The file path.
        /// </param>
        public void TryLockFile(string filePath)
        {
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();
            
            // A repeated lock request for a path already in the map is ignored, so a single unlock
            // releases it.
            if (_fileLockInfo.ContainsKey(filePath))
            {
                return;
            }

            var fileLock = new FileLock(filePath);
            _fileLockInfo[filePath] = fileLock;
        }

        public void TryUnlockFile(string filePath)
        {
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();

            if (!_fileLockInfo.TryGetValue(filePath, out var fileLock))
            {
                return;
            }

            fileLock.ReleaseLock();
            _fileLockInfo.Remove(filePath);
        }

        public bool IsFileLocked(string filePath)
        {
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();

            return IsFileLockedInternally(filePath) || IsFileLockedExternally(filePath);
        }

        private bool IsFileLockedInternally(string filePath)
        {
            return _fileLockInfo.ContainsKey(filePath);
        }

        private static bool IsFileLockedExternally(string filePath)
        {
            try
            {
                // Opening with no sharing fails if any other handle has the file open; the probe
                // stream is closed at once.
                using (File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                }
            }
            catch (IOException ex)
            {
                // The mask 0xFFFF keeps the low word of the HRESULT, which carries the Win32 error
                // code; for example, 0x80070020 gives 0x20. Other IO errors, such as a missing
                // file, return false.
                var errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(ex) & ((1 << 16) - 1);
                return errorCode == SharingViolationErrorCode || errorCode == LockViolationErrorCode;
            }

            return false;
        }
    }
}
