/*
 * The kind of change a synchronization made to a single item.
 */
namespace RefreshLinks.Contracts
{
    public enum SynchronizationAction
    {
        Add,

        Update,

        Remove
    }
}
