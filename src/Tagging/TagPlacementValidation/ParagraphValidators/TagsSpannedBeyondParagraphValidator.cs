/*
 * Checks that text tags crossing the edges of a paragraph range are consistently nested. It
 * collects tags that start in the start paragraph without ending there, and tags that end in the
 * end paragraph without starting there. The check passes when there are none, or when starts and
 * ends pair up in nested order and each group forms one unbroken run of markers. A failure asks
 * for exclusion, not expansion.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;
using Data.Enums;
using Data.Interfaces;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Tagging.TagPlacementValidation.ParagraphValidators
{
    internal sealed class TagsSpannedBeyondParagraphValidator : ParagraphValidatorBase
    {
        protected override bool ValidateImpl(Paragraph startParagraph, Paragraph endParagraph)
        {
            var tagsSpannedBeyondStartParagraph = GetTagsSpannedBeyondParagraph<DataTagAnnotationRangeStart>(startParagraph);
            var tagsSpannedBeyondEndParagraph = GetTagsSpannedBeyondParagraph<DataTagAnnotationRangeEnd>(endParagraph);

            // With nothing crossing either paragraph edge, there is nothing to pair.
            if (!tagsSpannedBeyondStartParagraph.Any() && !tagsSpannedBeyondEndParagraph.Any())
            {
                return true;
            }

            // If the two groups differ in size the pairing check fails first, so the adjoining
            // checks, which take the first element, only see non-empty groups.
            return AreCorrectlyPairedTags(tagsSpannedBeyondStartParagraph, tagsSpannedBeyondEndParagraph)
                   && AreAdjoiningTagParts(tagsSpannedBeyondStartParagraph)
                   && AreAdjoiningTagParts(tagsSpannedBeyondEndParagraph);
        }

        protected override string GetValidationFormattingMessage()
        {
            return Properties.Resources.TagPlacementValidationParagraphsAlreadyContainSpannedTags;
        }

        protected override bool ShouldFailureResultInTagExclusion()
        {
            return true;
        }

        protected override bool ShouldFailureResultInTagExpansion()
        {
            return false;
        }

        private IReadOnlyCollection<T> GetTagsSpannedBeyondParagraph<T>(Paragraph paragraph) where T : IAnchorPresenter
        {
            var textAnchorParts = GetTextAnchorParts(paragraph);
            // Grouping by tag id leaves one marker for each tag with just one end in this
            // paragraph; taking starts or ends then picks the tags that leave or enter it.
            var singlePartTags = SelectNonPairedAnchorParts(textAnchorParts);

            return singlePartTags.OfType<T>().ToList();
        }

        private IEnumerable<IAnchorPresenter> GetTextAnchorParts(Paragraph paragraph)
        {
            return paragraph.EnumerateChildrenOfType<AnnotationMarkerBase>()
                            .OfType<IAnchorPresenter>()
                            .Where(anchor => anchor.DataType == DataType.Text);
        }

        private IEnumerable<IAnchorPresenter> SelectNonPairedAnchorParts(IEnumerable<IAnchorPresenter> anchorParts)
        {
            return anchorParts
                .GroupBy(anchor => anchor.TagIdRef)
                .Where(tagPartsWithSameId => tagPartsWithSameId.Count() == 1)
                .Select(tagPartsWithSameId => tagPartsWithSameId.First());
        }

        private bool AreCorrectlyPairedTags(
            IReadOnlyCollection<DataTagAnnotationRangeStart> tagsSpannedBeyondStartParagraph,
            IReadOnlyCollection<DataTagAnnotationRangeEnd> tagsSpannedBeyondEndParagraph)
        {
            // For starts A then B, the ends must read B then A, which reversed gives A, B.
            var startTagIdOrder = tagsSpannedBeyondStartParagraph.Select(t => t.TagIdRef);
            var endTagIdReversedOrder = tagsSpannedBeyondEndParagraph.Select(t => t.TagIdRef)
                                                                     .Reverse();

            // The elements of the end tags are reversed meaning that when compared to the
            // elements of the start tags, nested pairs must appear in the same order.
            return startTagIdOrder.SequenceEqual(endTagIdReversedOrder);
        }

        /// <summary>
        /// Walks forward from the first marker, skipping bookmark markers, and collects consecutive
        /// markers of the same kind. The group must equal that run exactly, so a gap of other
        /// content or an extra marker of that kind fails.
        /// </summary>
        private bool AreAdjoiningTagParts<T>(IReadOnlyCollection<T> tags) where T : AnnotationRangeMarkerBase
        {
            var position = tags.First().Start();
            var tagPartsInOrder = new List<T> { tags.First() };

            while (MoveToNextIgnoringBookmarks<T>(position) && position.GetCurrentInline() is T)
            {
                tagPartsInOrder.Add((T)position.GetCurrentInline());
            }

            return tags.SequenceEqual(tagPartsInOrder);
        }

        /// <summary>
        /// Returns false when the position cannot move further; otherwise stops on the first
        /// position that is not a bookmark marker.
        /// </summary>
        private bool MoveToNextIgnoringBookmarks<T>(DocumentPosition position) where T : AnnotationRangeMarkerBase
        {
            do
            {
                var isNext = position.MoveToNext();
                
                if (isNext == false)
                {
                    return false;
                }
            }
            while (position.GetCurrentInline() is IBookmarkRangeMarker);

            return true;
        }
    }
}
