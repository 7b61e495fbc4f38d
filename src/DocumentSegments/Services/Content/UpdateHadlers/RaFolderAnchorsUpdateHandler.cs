/*
 * Applies the base anchor replacement unchanged: the target segment is cleared, then the source
 * segment's anchors are cloned into it.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using Data.Interfaces;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    internal sealed class RaFolderAnchorsUpdateHandler : AnchorsUpdateHandlerBase, IRaFolderContentUpdateHandler
    {
        public RaFolderAnchorsUpdateHandler(ITagAnchorFactory tagAnchorFactory)
            : base(tagAnchorFactory)
        {
        }
    }
}
