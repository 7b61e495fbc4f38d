/*
 * Copies every tag anchor of one segment in a source document into a target document, cloning each
 * anchor through the tag anchor factory for the target, then saves the target's anchors. Derived
 * handlers may override Handle to extend this.
 */
namespace DocumentSegments.Services.Content.DuplicationHandlers
{
    using System;
    using System.Linq;

    using Data;
    using Data.Interfaces;

    using EnsureThat;

    internal abstract class AnchorsDuplicationHandlerBase
    {
        private readonly ITagAnchorFactory _tagAnchorFactory;

        protected AnchorsDuplicationHandlerBase(ITagAnchorFactory tagAnchorFactory)
        {
            EnsureArg.IsNotNull(tagAnchorFactory, nameof(tagAnchorFactory));

            _tagAnchorFactory = tagAnchorFactory;
        }

        public virtual void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId)
        {
            var anchors = sourceDocument.TagAnchors.GetAnchorsByDocumentSegmentId(sourceSegmentId);

            targetDocument.TagAnchors.AddRange(anchors.Select(a => _tagAnchorFactory.Clone(a, targetDocument)));
            // Saving runs even when the source segment had no anchors.
            targetDocument.TagAnchors.SaveChanges();
        }
    }
}
