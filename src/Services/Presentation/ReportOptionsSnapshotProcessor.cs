/*
 * Copies the report display options of the document's current segment to every other segment, but
 * only the options that differ from a snapshot the caller passes in. Process builds a fresh
 * snapshot from the current segment and compares it with the given one. For each remaining segment
 * it then reapplies the comment visibility and/or the page background. Comment visibility is set
 * on each segment's document server inside a model update bracket.
 */
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Interfaces;
using DevExpress.Office.Model;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;

namespace Services.Presentation
{
    internal sealed class ReportOptionsSnapshotProcessor : IReportOptionsSnapshotProcessor
    {
        readonly ICurrentDocumentService _currentDocumentService;

        public ReportOptionsSnapshotProcessor(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            _currentDocumentService = currentDocumentService;
        }

        /// <summary>
        /// The argument is an earlier state of the options, and the current segment's present
        /// content is what gets pushed out.
        /// </summary>
        public void Process(ReportOptionsSnapshot snapshot)
        {
            var document = _currentDocumentService.CurrentDocument;
            var currentSnapshot = new ReportOptionsSnapshot(document.CurrentSegment.NewContent);
            // If nothing changed since the given snapshot, no segment is touched.
            if (snapshot.Equals(currentSnapshot))
                return;
            var documentSegments = document.DocumentSegments.GetAllSegments();
            // The current segment is skipped because its own content already holds the values
            // being copied.
            foreach(
                var segment in documentSegments.Except(document.CurrentSegment.Yield()))
            {
                // The test compares the two snapshots, not each segment's own setting, so the
                // result is the same for every segment in the loop.
                if (
                    snapshot.CommentsVisibility !=
                        currentSnapshot.CommentsVisibility)
                {
                    UpdateCommentsVisibility(
                        segment.NewContent,
                        currentSnapshot.CommentsVisibility);
                }
                if (
                    snapshot.ShouldShowPageBackground !=
                        currentSnapshot.ShouldShowPageBackground ||
                    !snapshot.PageBackgroundColor
                        .Equals(
                            currentSnapshot.PageBackgroundColor))
                {
                    segment.NewContent
                        .SetPageBackground(
                            currentSnapshot.PageBackgroundColor,
                            currentSnapshot.ShouldShowPageBackground);
                }
            }
        }

        static void UpdateCommentsVisibility(
            Document document,
            RichEditCommentVisibility commentVisibility)
        {
            var documentServer = document.GetDocumentServer();
            var model = (DocumentModel) documentServer.Model;
            // EndUpdate sits in finally so the update bracket closes even if setting the option
            // throws.
            model.BeginUpdate();
            try
            {
                documentServer
                    .Options
                    .Annotations
                    .Comments
                    .Visibility = commentVisibility;
            }
            finally
            {
                model.EndUpdate();
            }
        }
    }
}
