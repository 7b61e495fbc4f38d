/*
 * Immutable pairing of a tag anchor with the data object it is refreshed from; AnchorGrouper
 * builds each one from an anchor and that anchor's own Data.
 */
using Data;

namespace Essbase.RefreshLinks.Models
{
    public sealed class RefreshLinkItem
    {
        public RefreshLinkItem(ITagAnchor anchor, IGenericDataObject dataObject)
        {
            Anchor = anchor;
            DataObject = dataObject;
        }

        public ITagAnchor Anchor { get; }

        public IGenericDataObject DataObject { get; }
    }
}
