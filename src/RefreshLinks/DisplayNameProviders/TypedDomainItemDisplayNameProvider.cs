/*
 * Passes through the DisplayName of any ITypedDomainItem, and returns null when the item is null
 * or does not implement that interface.
 */
using System.Diagnostics.CodeAnalysis;
using Data;

namespace RefreshLinks.DisplayNameProviders
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "TypedDomainItemDisplayNameProvider: design ok")]
    internal sealed class TypedDomainItemDisplayNameProvider : IDisplayNameProvider
    {
        public string TryGetDisplayName<T>(T item)
        {
            return (item as ITypedDomainItem)?.DisplayName;
        }
    }
}
