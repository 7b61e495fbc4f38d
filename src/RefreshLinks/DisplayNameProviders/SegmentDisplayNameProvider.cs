/*
 * Returns one fixed resource string for every IRaSegment item, so segments are not told apart by
 * this name; null or any other item yields null.
 */
using System.Diagnostics.CodeAnalysis;
using Data.DocumentSegments;
using RefreshLinks.Properties;

namespace RefreshLinks.DisplayNameProviders
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "SegmentDisplayNameProvider: design ok")]
    internal sealed class SegmentDisplayNameProvider : IDisplayNameProvider
    {
        public string TryGetDisplayName<T>(T item)
        {
            return item is IRaSegment ? Resources.SegmentDisplayName : null;
        }
    }
}
