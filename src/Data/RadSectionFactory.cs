/*
 * Deep-copies a section, removes its empty spans, and copies the original's header and footer link
 * flags and page layout onto the copy. RestoreProperties can also be used on its own for a pair of
 * sections that were copied elsewhere.
 */
using System.Linq;
using Telerik.Windows.Documents.Model;
using Common;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    public class RadSectionFactory : IRadSectionFactory
    {
        public Section CloneSection(Section section)
        {
            Ensure.That(section, nameof(section)).IsNotNull();

            var newSection = (Section) section.CreateDeepCopy();
            RemoveEmptySpans(newSection);
            RestoreProperties(section, newSection);
            return newSection;
        }

        public void RestoreProperties(Section originalSection, Section clonedSection)
        {
            RestoreIsLinkedToPreviousValues(originalSection, clonedSection);
            RestorePageLayout(originalSection, clonedSection);
        }

        private static void RemoveEmptySpans(DocumentElement element)
        {
            // Spans are collected into a list first, so removing them doesn't change the sequence
            // while it is being walked.
            var allSpans = element.EnumerateChildrenOfType<Span>().ToList();
            foreach (var span in allSpans)
            {
                // A span with null or empty text is removed. Each span's parent is cast to
                // Paragraph.
                if (string.IsNullOrEmpty(span.Text))
                {
                    ((Paragraph) span.Parent).Inlines.Remove(span);
                }
            }
        }

        private static void RestoreIsLinkedToPreviousValues(Section original, Section clone)
        {
            // The default, first-page and even-page headers and footers each take the original's
            // IsLinkedToPrevious value.
            clone.Headers.Default.IsLinkedToPrevious = original.Headers.Default.IsLinkedToPrevious;
            clone.Headers.First.IsLinkedToPrevious = original.Headers.First.IsLinkedToPrevious;
            clone.Headers.Even.IsLinkedToPrevious = original.Headers.Even.IsLinkedToPrevious;
            clone.Footers.Default.IsLinkedToPrevious = original.Footers.Default.IsLinkedToPrevious;
            clone.Footers.First.IsLinkedToPrevious = original.Footers.First.IsLinkedToPrevious;
            clone.Footers.Even.IsLinkedToPrevious = original.Footers.Even.IsLinkedToPrevious;
        }

        private static void RestorePageLayout(Section original, Section clone)
        {
            // Margin, orientation and size are assigned from the original section.
            clone.PageMargin = original.PageMargin;
            clone.PageOrientation = original.PageOrientation;
            clone.PageSize = original.PageSize;
        }
    }
}
