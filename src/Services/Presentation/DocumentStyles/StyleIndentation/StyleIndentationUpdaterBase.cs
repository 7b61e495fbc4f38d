/*
 * Base for indentation rules. It chooses which segments to edit and hands each segment's Document
 * to the subclass's ApplyIndentation. The constructor flag decides whether the rule covers every
 * segment or only the current one.
 */
namespace Services.Presentation.DocumentStyles.StyleIndentation
{
    using System.Collections.Generic;
    using Common.Extensions;
    using Data;
    using Data.DocumentSegments;
    using DevExpress.XtraRichEdit.API.Native;
    using EnsureThat;

    internal abstract class StyleIndentationUpdaterBase : IStyleIndentationUpdater
    {
        private readonly bool _shouldApplyToAllSegments;

        protected StyleIndentationUpdaterBase(bool shouldApplyToAllSegments)
        {
            _shouldApplyToAllSegments = shouldApplyToAllSegments;
        }

        public void Update(float indentationValue, IRatDocument document)
        {
            Ensure.That(document).IsNotNull(nameof(document));

            foreach (var segment in GetSegments(document))
            {
                // The subclass edits each segment's NewContent document.
                ApplyIndentation(segment.NewContent, indentationValue);
            }
        }

        protected abstract void ApplyIndentation(Document document, float indentationValue);

        /// <summary>
        /// True uses every segment from GetAllSegments. False wraps the current segment in a
        /// one-element sequence with Yield, so both cases share the same loop.
        /// </summary>
        private IEnumerable<IRaSegmentContent> GetSegments(IRatDocument document)
        {
            return _shouldApplyToAllSegments
                ? document.DocumentSegments.GetAllSegments()
                : document.CurrentSegment.Yield();
        }
    }
}
