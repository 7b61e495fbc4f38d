/*
 * Removes the given tags from their anchors and from the document.
 */
using Data;
using System.Collections.Generic;

namespace Tagging.Contracts
{
    public interface ITagRemovingService
    {
        void RemoveTagsFromAnchorsAndDocument(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags);
    }
}
