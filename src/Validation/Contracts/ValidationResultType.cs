namespace Validation.Contracts
{
    /// <summary>
    /// Outcome of one validation check: passed, failed and blocking, or failed without blocking.
    /// </summary>
    public enum ValidationResultType
    {
        Pass,

        FailBlocking,

        FailNonBlocking
    }
}
