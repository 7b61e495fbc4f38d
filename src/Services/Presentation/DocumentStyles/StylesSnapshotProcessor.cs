/*
 * Compares a document's current character, paragraph and table styles with the clones held in a
 * StylesSnapshot and passes the differences to the synchronization service, keyed by the id of the
 * current segment. All three style kinds go through the same steps. When the counts differ, the
 * added and removed styles are sent as one batch. When the counts match, at most one clone and
 * current style pair is sent as a single changed style. The added styles of all three kinds then
 * go to RestoreStyleLinks, so that call has to come after all three Process*Styles calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using Common.Comparers;
using Common.Extensions;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using EnsureThat;
using SuccincT.Options;

namespace Services.Presentation.DocumentStyles
{
    /// <summary>
    /// Takes a snapshot of the styles from a given <see cref="Document"/> and saves them in the database.
    /// </summary>
    internal sealed class StylesSnapshotProcessor : IStylesSnapshotProcessor
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentStylesSynchronizationService _documentStylesSynchronizationService;

        public StylesSnapshotProcessor
        (
            ICurrentDocumentService currentDocumentService,
            IDocumentStylesSynchronizationService documentStylesSynchronizationService
        ) {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(documentStylesSynchronizationService, nameof(documentStylesSynchronizationService)).IsNotNull();

            _currentDocumentService              = currentDocumentService;
            _documentStylesSynchronizationService = documentStylesSynchronizationService;
        }

        /// <summary>
        /// In this context a snapshot means saving the styles to the database if needed and receiving back as relations to the created or updated styles.
        /// Also this method restores style links changed at the format conveyors initialization stage.
        /// </summary>
        public void Process(Document document, StylesSnapshot stylesSnapshot)
        {
            // The id is read once, so all three style kinds and the link restoration are recorded
            // against the same segment.
            var segmentId = _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId;
 
            var characterStyles = ProcessCharacterStyles(segmentId, document, stylesSnapshot.ClonedCharacterStyles);
            var paragraphStyles = ProcessParagraphStyles(segmentId, document, stylesSnapshot.ClonedParagraphStyles);
            var tableStyles     = ProcessTableStyles(segmentId, document, stylesSnapshot.ClonedTableStyles);

            // This call runs last because it needs the added-style lists returned above. For a
            // style kind whose counts matched, the list it gets is empty.
            _documentStylesSynchronizationService.RestoreStyleLinks(
                segmentId, characterStyles, paragraphStyles, tableStyles);
        }

        private IReadOnlyCollection<CharacterStyle> ProcessCharacterStyles(
            Guid segmentId, Document document, IReadOnlyCollection<CharacterStyle> clonedCharacterStyles)
        {
            // The list stays empty unless the counts differ, so a style changed in place adds
            // nothing to what RestoreStyleLinks receives.
            IReadOnlyCollection<CharacterStyle> newAddedStyles = new List<CharacterStyle>();
            // The set is built with the comparer, so document styles that the comparer treats as
            // equal count only once. The clone count is used as it is.
            var characterStyles = document.CharacterStyles.ToHashSet(CharacterStyleComparer.Instance);

            // Example: clones A, B, C and document styles A, B, C, D give 4 against 3, so D is
            // sent as added and nothing is sent as removed. Document styles A, B against the same
            // clones send C as removed.
            if (characterStyles.Count != clonedCharacterStyles.Count)
            {
                newAddedStyles = characterStyles.Except(clonedCharacterStyles, CharacterStyleComparer.Instance).ToReadOnly();
                _documentStylesSynchronizationService.UpdateCharacterStyles(
                    segmentId, newAddedStyles, clonedCharacterStyles.Except(characterStyles, CharacterStyleComparer.Instance).ToReadOnly());

                return newAddedStyles;
            }

            // When the counts are equal, this looks for a clone that is missing from the document
            // set. If there is none, nothing changed and no update call is made.
            if (!clonedCharacterStyles.TryFirst(cs => !characterStyles.Contains(cs)).Match(out var clone)) { return newAddedStyles; }
            // That clone is paired with the first document style not found among the clones. For
            // example, clones A, B, C and document styles A, B, C' send (C, C') as one change.
            // Only the first such pair is sent.
            if (!characterStyles.TryFirst(cs => !clonedCharacterStyles.Contains(cs)).Match(out var changedStyle)) { return newAddedStyles; }

            _documentStylesSynchronizationService.UpdateCharacterStyle(segmentId, clone, changedStyle);

            return newAddedStyles;
        }

        /// <summary>
        /// These are the same steps as for character styles, using ParagraphStyleComparer and the
        /// paragraph update calls.
        /// </summary>
        private IReadOnlyCollection<ParagraphStyle> ProcessParagraphStyles(
            Guid segmentId, Document document, IReadOnlyCollection<ParagraphStyle> clonedParagraphStyles)
        {
            IReadOnlyCollection<ParagraphStyle> newAddedStyles = new List<ParagraphStyle>();
            var paragraphStyles = document.ParagraphStyles.ToHashSet(ParagraphStyleComparer.Instance);

            if (paragraphStyles.Count != clonedParagraphStyles.Count)
            {
                newAddedStyles = paragraphStyles.Except(clonedParagraphStyles, ParagraphStyleComparer.Instance).ToReadOnly();
                _documentStylesSynchronizationService.UpdateParagraphStyles(
                    segmentId, newAddedStyles, clonedParagraphStyles.Except(paragraphStyles, ParagraphStyleComparer.Instance).ToReadOnly());

                return newAddedStyles;
            }

            if (!clonedParagraphStyles.TryFirst(ps => !paragraphStyles.Contains(ps)).Match(out var clone)) { return newAddedStyles; }
            if (!paragraphStyles.TryFirst(ps => !clonedParagraphStyles.Contains(ps)).Match(out var changedStyle)) { return newAddedStyles; }

            _documentStylesSynchronizationService.UpdateParagraphStyle(segmentId, clone, changedStyle);

            return newAddedStyles;
        }

        /// <summary>
        /// These are the same steps as for character styles, using TableStyleComparer and the table
        /// update calls.
        /// </summary>
        private IReadOnlyCollection<TableStyle> ProcessTableStyles(
            Guid segmentId, Document document, IReadOnlyCollection<TableStyle> clonedTableStyles)
        {
            IReadOnlyCollection<TableStyle> newAddedStyles = new List<TableStyle>();
            var tableStyles = document.TableStyles.ToHashSet(TableStyleComparer.Instance);

            if (tableStyles.Count != clonedTableStyles.Count)
            {
                newAddedStyles = tableStyles.Except(clonedTableStyles, TableStyleComparer.Instance).ToReadOnly();
                _documentStylesSynchronizationService.UpdateTableStyles(
                    segmentId, newAddedStyles, clonedTableStyles.Except(tableStyles, TableStyleComparer.Instance).ToReadOnly());

                return newAddedStyles;
            }

            if (!clonedTableStyles.TryFirst(ps => !tableStyles.Contains(ps)).Match(out var clone)) { return newAddedStyles; }
            if (!tableStyles.TryFirst(ps => !clonedTableStyles.Contains(ps)).Match(out var changedStyle)) { return newAddedStyles; }

            _documentStylesSynchronizationService.UpdateTableStyle(segmentId, clone, changedStyle);

            return newAddedStyles;
        }
    }
}
