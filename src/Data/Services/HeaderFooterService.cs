using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using RadDocument = Telerik.Windows.Documents.Model.RadDocument;
using RadSection = Telerik.Windows.Documents.Model.Section;
using HeaderFooterBase = Telerik.Windows.Documents.Model.HeaderFooterBase;

namespace Data.Services
{
    /// <summary>
    /// Checks and refreshes headers and footers for both the DevExpress document model and the
    /// Telerik model, whose methods carry the Legacy suffix.
    /// </summary>
    internal sealed class HeaderFooterService : IHeaderFooterService
    {
        public void UpdateHeadersAndFooters(RadDocument document, Action<RadDocument> updateAction)
        {
        }

        public void UpdateHeadersAndFootersNew(Document document, Action<SubDocument> updateAction)
        {
            // Every section is visited, so a document with no sections leaves the action uncalled.
            foreach (Section section in document.Sections)
            {
                // Headers are updated before footers within each section, and each section is
                // finished before the next one starts.
                section.UpdateHeaders(updateAction);
                section.UpdateFooters(updateAction);
            }
        }

        /// <summary>
        ///     Determines if the current document has segments and the first section in an imported document
        ///     has a normal header, or an even page header when odd and even pages differ,
        ///     linked to its previous section header.
        /// </summary>
        /// <param name="document">The current document (to check if it has segments).</param>
        /// <param name="importedSection">The imported section.</param>
        /// <param name="importedDocument">The imported document.</param>
        /// <returns>true if imported section's headers are linked to their previous sections.</returns>
        public bool HasLinkToPreviousSectionHeader(IRatDocument document, Section importedSection,
            Document importedDocument)
        {
            // The segment check runs first, so a document without segments never has the imported
            // section inspected.
            return DoesDocumentHaveSegments(document)
                   && IsLinkedToPreviousSectionHeader(importedSection, importedDocument);
        }

        /// <summary>
        ///     Determines if the current document has segments and the first section in an imported document
        ///     has a normal footer, or an even page footer when odd and even pages differ,
        ///     linked to its previous section footer.
        /// </summary>
        /// <param name="document">The current document (to check if it has segments).</param>
        /// <param name="importedSection">The imported section.</param>
        /// <param name="importedDocument">The imported document.</param>
        /// <returns>true if imported section's footers are linked to their previous sections.</returns>
        public bool HasLinkToPreviousSectionFooter(IRatDocument document, Section importedSection,
            Document importedDocument)
        {
            return DoesDocumentHaveSegments(document)
                   && IsLinkedToPreviousSectionFooter(importedSection, importedDocument);
        }

        /// <summary>
        /// Telerik counterpart of HasLinkToPreviousSectionHeader with the same segment check first.
        /// </summary>
        public bool HasLinkToPreviousSectionHeaderLegacy(IRatDocument document, RadSection importedSection,
            RadDocument importedDocument)
        {
            return DoesDocumentHaveSegments(document)
                   && IsLinkedToPreviousSectionHeaderLegacy(importedSection, importedDocument);
        }

        /// <summary>
        /// Telerik counterpart of HasLinkToPreviousSectionFooter with the same segment check first.
        /// </summary>
        public bool HasLinkToPreviousSectionFooterLegacy(IRatDocument document, RadSection importedSection,
            RadDocument importedDocument)
        {
            return DoesDocumentHaveSegments(document)
                   && IsLinkedToPreviousSectionFooterLegacy(importedSection, importedDocument);
        }

        public IEnumerable<HeaderFooterBase> GetNonEmptyHeadersAndFooters(RadDocument document)
        {
            return Enumerable.Empty<HeaderFooterBase>();
        }

        private static IEnumerable<HeaderFooterBase> GetNonEmptyHeadersAndFooters(Section section)
        {
            return Enumerable.Empty<HeaderFooterBase>();
        }

        /// <summary>
        /// A linked header or footer counts as empty because it has no content of its own.
        /// </summary>
        private static bool IsHeaderFooterEmpty(HeaderFooterBase headerOrFooter)
        {
            return headerOrFooter == null ||
                   headerOrFooter.IsLinkedToPrevious ||
                   headerOrFooter.Body == null ||
                   headerOrFooter.Body.IsEmpty;
        }

        /// <summary>
        /// Any segment at all is enough, and an empty segment list returns false.
        /// </summary>
        private static bool DoesDocumentHaveSegments(IDocumentSegmentsContainer document)
        {
            return document.DocumentSegments.GetAllSegments().Any();
        }

        private static bool IsLinkedToPreviousSectionHeader(Section section, Document document)
        {
            // && binds tighter than ||, so the even header is checked only when odd and even pages
            // differ, and a primary link alone returns true.
            return section.HasHeader(HeaderFooterType.Primary) && section.IsHeaderLinkedToPrevious(HeaderFooterType.Primary)
                   || document.DifferentOddAndEvenPages && section.HasHeader(HeaderFooterType.Even)
                   && section.IsHeaderLinkedToPrevious(HeaderFooterType.Even);
        }

        private static bool IsLinkedToPreviousSectionFooter(Section section, Document document)
        {
            // Same grouping as the header check, with the even footer counted only when odd and
            // even pages differ.
            return section.HasFooter(HeaderFooterType.Primary) && section.IsFooterLinkedToPrevious(HeaderFooterType.Primary)
                   || document.DifferentOddAndEvenPages && section.HasFooter(HeaderFooterType.Even)
                   && section.IsFooterLinkedToPrevious(HeaderFooterType.Even);
        }

        private static bool IsLinkedToPreviousSectionHeaderLegacy(RadSection section, RadDocument sourceDocument)
        {
            // Only the default and even headers are checked, and the even one only when the source
            // document separates even and odd headers.
            return section.Headers.Default.IsLinkedToPrevious ||
                   sourceDocument.HasDifferentEvenAndOddHeadersFooters && section.Headers.Even.IsLinkedToPrevious;
        }

        private static bool IsLinkedToPreviousSectionFooterLegacy(RadSection section, RadDocument sourceDocument)
        {
            // Only the default and even footers are checked, and the even one only when the source
            // document separates even and odd footers.
            return section.Footers.Default.IsLinkedToPrevious ||
                   sourceDocument.HasDifferentEvenAndOddHeadersFooters && section.Footers.Even.IsLinkedToPrevious;
        }
    }
}
