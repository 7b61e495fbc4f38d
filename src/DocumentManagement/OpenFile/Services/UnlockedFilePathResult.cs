/*
 * Immutable result from the unlocked-file-path service: a path to open instead of a locked one,
 * and whether that path may be used.
 */
namespace DocumentManagement.OpenFile.Services
{
    internal sealed class UnlockedFilePathResult
    {
        public UnlockedFilePathResult(string filePath, bool isSuccess)
        {
            FilePath = filePath;
            IsSuccess = isSuccess;
        }

        public string FilePath { get; }

        public bool IsSuccess { get; }
    }
}
