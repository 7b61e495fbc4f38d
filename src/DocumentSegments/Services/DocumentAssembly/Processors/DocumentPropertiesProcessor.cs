/*
 * Copies two document-level settings from segment contents into the document being assembled: the
 * page background and comment visibility. ProcessImpl runs the background step first and the
 * comment step second. Both steps load each permitted segment's content through GetSegmentContent
 * from the base class. The comment step also loads the container's current segment, whose
 * visibility setting decides whether the permitted segments' visible authors are merged in at all.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data.Interfaces;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Functional;
using Data.DocumentSegments;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal sealed class DocumentPropertiesProcessor : DocumentAssemblyProcessorBase, IDocumentPropertiesProcessor
    {
        protected override void ProcessImpl(
            IDocumentSegmentsContainer segmentsContainer,
            IReadOnlyCollection<IRaSegment> permittedSegments,
            Document assemblingDocument)
        {
            SetPageBackground(segmentsContainer, permittedSegments, assemblingDocument);
            SetCommentOptions(segmentsContainer, permittedSegments, assemblingDocument);
        }

        private void SetPageBackground(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument)
        {
            // Segments are checked in the order of the collection, and the first content with
            // ShowPageBackground set supplies the color. FirstOrDefault stops the lazy sequence
            // there, so later segments' contents are not loaded.
            Document segmentSubDocument = GetPermittedSegmentContents(segmentsContainer, permittedSegments)
                .FirstOrDefault(s => s.ShowPageBackground);

            // When no permitted segment shows a background, the assembling document keeps whatever
            // background it already had.
            if (segmentSubDocument is null)
            {
                return;
            }

            // Only the color of the chosen segment is used, and the second argument is always
            // true.
            assemblingDocument.SetPageBackground(segmentSubDocument.PageBackColor, true);
        }

        private IEnumerable<Document> GetPermittedSegmentContents(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments)
        {
            // The sequence is lazy, so every enumeration calls GetSegmentContent again for each
            // segment it reaches.
            return permittedSegments.Select(s => GetSegmentContent(s.Id, segmentsContainer));
        }

        private void SetCommentOptions(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument)
        {
            CommentOptions commentOptions = GetCommentOptions(assemblingDocument);

            // Visibility is taken from the container's current segment, even when that segment is
            // not among the permitted ones.
            CommentOptions currentSegmentDocumentCommentOptions = GetSegmentContent(segmentsContainer.CurrentSegment.SegmentId, segmentsContainer)
                .Into(GetCommentOptions);

            // The change goes to the options object that GetCommentOptions returned for the
            // assembling document, which is changed in place.
            commentOptions.Visibility = currentSegmentDocumentCommentOptions.Visibility;

            // When the current segment hides comments, author lists are left unchanged, because
            // they would not be shown.
            if (currentSegmentDocumentCommentOptions.Visibility == RichEditCommentVisibility.Hidden)
            {
                return;
            }

            foreach (Document document in GetPermittedSegmentContents(segmentsContainer, permittedSegments))
            {
                CommentOptions documentCommentOptions = GetCommentOptions(document);
                // Authors are appended to the assembling document's existing list, which is never
                // cleared first.
                commentOptions.VisibleAuthors.AddRange(documentCommentOptions.VisibleAuthors);
            }
        }

        private static CommentOptions GetCommentOptions(Document document)
        {
            // Reaches the comment options through the internal document model, obtained with the
            // GetDocumentModel extension.
            return document.GetDocumentModel().AnnotationOptions.Comments;
        }
    }
}
