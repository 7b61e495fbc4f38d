/*
 * Contract to try locking and unlocking files and to query lock status.
 */
namespace Services.Application.Contracts
{
    public interface IFileLockService
    {
        void TryLockFile(string filePath);

        void TryUnlockFile(string filePath);

        bool IsFileLocked(string filePath);
    }
}
