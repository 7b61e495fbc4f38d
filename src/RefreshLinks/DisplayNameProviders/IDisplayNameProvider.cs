/*
 * Maps an item to a display name, or to null when unrecognized.
 */
namespace RefreshLinks.DisplayNameProviders
{
    internal interface IDisplayNameProvider
    {
        string TryGetDisplayName<T>(T item);
    }
}
