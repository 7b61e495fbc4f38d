/*
 * Splits tag anchors whose associated tags have different types, within a document.
 */
using Data;

namespace Tagging.Contracts
{
    public interface ITagAnchorSplittingService
    {
        void SplitTagAnchorsAssociatedWithTagsHavingDifferentTypes(IRatDocument document);
    }
}
