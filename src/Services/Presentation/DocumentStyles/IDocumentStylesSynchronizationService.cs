/*
 * Contract for keeping DevExpress RichEdit style definitions in step, keyed by segment id. It
 * covers replacing one style with another, applying batches of styles to add and delete, restoring
 * style links from styles to add, and adding default styles to a whole document.
 */
namespace Services.Presentation.DocumentStyles
{
    using System;
    using System.Collections.Generic;
    using Data;
    using DevExpress.XtraRichEdit.API.Native;

    internal interface IDocumentStylesSynchronizationService
    {
        void AddDefaultStyles(IRatDocument document);

        void UpdateCharacterStyle(Guid segmentId, CharacterStyle oldStyle, CharacterStyle newStyle);

        void UpdateParagraphStyle(Guid segmentId, ParagraphStyle oldStyle, ParagraphStyle newStyle);

        void UpdateTableStyle(Guid segmentId, TableStyle oldStyle, TableStyle newStyle);

        void UpdateCharacterStyles(
            Guid segmentId,
            IReadOnlyCollection<CharacterStyle> stylesToAdd,
            IReadOnlyCollection<CharacterStyle> stylesToDelete);

        void UpdateParagraphStyles(
            Guid segmentId,
            IReadOnlyCollection<ParagraphStyle> stylesToAdd,
            IReadOnlyCollection<ParagraphStyle> stylesToDelete);

        void UpdateTableStyles(
            Guid segmentId,
            IReadOnlyCollection<TableStyle> stylesToAdd,
            IReadOnlyCollection<TableStyle> stylesToDelete);

        /// <summary>
        /// Unlike the Update methods, this one takes only styles to add, one collection for each of
        /// the character, paragraph and table style kinds.
        /// </summary>
        void RestoreStyleLinks(
            Guid segmentId,
            IReadOnlyCollection<CharacterStyle> characterStylesToAdd,
            IReadOnlyCollection<ParagraphStyle> paragraphStylesToAdd,
            IReadOnlyCollection<TableStyle> tableStylesToAdd);
    }
}
