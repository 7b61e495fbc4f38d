/*
 * Removes the given tags from the document's tag repository and from one tag anchor, deleting the
 * anchor once it holds no tags.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Events;
using Common.Extensions;
using Data;
using DocumentSegments.Contracts.Events;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class SegmentItemTagRemovalService : ISegmentItemTagRemovalService
    {
        public void RemoveFromRepositories(IRatDocument document, ITagAnchor tagAnchor, IReadOnlyCollection<string> tagIds)
        {
            var tagsToRemove = document.XbrlTags.GetTags(tagIds);

            document.XbrlTags.RemoveRange(tagsToRemove);
            document.XbrlTags.SaveChanges();

            tagAnchor.Tags.RemoveRange(tagIds);

            if (!tagAnchor.Tags.Any())
            {
                document.TagAnchors.Remove(tagAnchor);
                document.TagAnchors.SaveChanges();
                
                // Asks for the anchor's segment to refresh its tagged state, since its anchor was
                // just removed.
                DomainEvents.Raise(new RefreshSegmentItemTaggedStateRequestedEvent(new [] { tagAnchor.DocumentSegmentId }));
            }

            // Set even when no tag was removed.
            document.IsDirty = true;
        }
    }
}
