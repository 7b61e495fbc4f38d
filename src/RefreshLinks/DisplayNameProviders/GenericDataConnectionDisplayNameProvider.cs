/*
 * Returns the Name of an item implementing IGenericDataConnection, or null when the item is null
 * or of another type, because the as-cast then yields null.
 */
using System.Diagnostics.CodeAnalysis;
using DataAdaptors.Common.Contracts;

namespace RefreshLinks.DisplayNameProviders
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "GenericDataConnectionDisplayNameProvider: design ok")]
    internal sealed class GenericDataConnectionDisplayNameProvider : IDisplayNameProvider
    {
        public string TryGetDisplayName<T>(T item)
        {
            return (item as IGenericDataConnection)?.Name;
        }
    }
}
