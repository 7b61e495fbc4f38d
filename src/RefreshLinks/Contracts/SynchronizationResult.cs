/*
 * The outcome of synchronizing one item, either success or error.
 */
namespace RefreshLinks.Contracts
{
    public enum SynchronizationResult
    {
        Success,

        Error
    }
}
