/*
 * Gives one fixed resource string as the display name of every IRaSegmentFolder, so folders are
 * not told apart by it; any other item, including null, gets null.
 */
using System.Diagnostics.CodeAnalysis;
using Data.DocumentSegments;
using RefreshLinks.Properties;

namespace RefreshLinks.DisplayNameProviders
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "FolderDisplayNameProvider: design ok")]
    internal sealed class FolderDisplayNameProvider : IDisplayNameProvider
    {
        public string TryGetDisplayName<T>(T item)
        {
            return item is IRaSegmentFolder ? Resources.FolderDisplayName : null;
        }
    }
}
