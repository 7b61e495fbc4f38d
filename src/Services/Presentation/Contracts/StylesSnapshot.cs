/*
 * Gathers clones of every character, paragraph and table style in a document at construction. Each
 * clone also gets clones of the style's linked, parent and next styles, where present. The clones
 * go into hash sets that use the style comparers to decide which clones count as the same.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Comparers;
using Common.DevExpressExtensions;
using Common.Styles;
using DevExpress.XtraRichEdit.API.Native;
using CharacterStyleExtensions = Common.DevExpressExtensions.CharacterStyleExtensions;
using ParagraphStyleExtensions = Common.DevExpressExtensions.ParagraphStyleExtensions;
using TableStyleExtensions = Common.DevExpressExtensions.TableStyleExtensions;

namespace Services.Presentation.Contracts
{
    public sealed class StylesSnapshot
    {
        public StylesSnapshot(Document document)
        {
            // A set keeps only the first of the clones its comparer judges equal, so a collection
            // can hold fewer entries than the document's style list.
            ClonedCharacterStyles = document
                .CharacterStyles
                .Select(ToCharacterStyleDeepClone)
                .ToHashSet(CharacterStyleComparer.Instance);

            ClonedParagraphStyles = document
                .ParagraphStyles
                .Select(ToParagraphStyleDeepClone)
                .ToHashSet(ParagraphStyleComparer.Instance);

            ClonedTableStyles = document
                .TableStyles
                .Select(ToTableStyleDeepClone)
                .ToHashSet(TableStyleComparer.Instance);
        }

        public IReadOnlyCollection<CharacterStyle> ClonedCharacterStyles { get; }

        public IReadOnlyCollection<ParagraphStyle> ClonedParagraphStyles { get; }

        public IReadOnlyCollection<TableStyle> ClonedTableStyles { get; }

        #region Private Members

        private static CharacterStyleClone ToCharacterStyleDeepClone(CharacterStyle characterStyle)
        {
            var characterStyleClone = characterStyle.ToCharacterStyleClone();
            // Related styles are built with the single-level clone methods, not these deep ones.
            // That stops recursion after one level, even when a character style and a paragraph
            // style link to each other. A missing link or parent stays null.
            characterStyleClone.LinkedStyle = characterStyle.LinkedStyle?.ToParagraphStyleClone();
            characterStyleClone.Parent = characterStyle.Parent?.ToCharacterStyleClone();

            return characterStyleClone;
        }

        private static ParagraphStyleClone ToParagraphStyleDeepClone(ParagraphStyle paragraphStyle)
        {
            var paragraphStyleClone = paragraphStyle.ToParagraphStyleClone();
            // A paragraph style's linked style is a character style, so it is cloned with the
            // character clone method.
            paragraphStyleClone.LinkedStyle = paragraphStyle.LinkedStyle?.ToCharacterStyleClone();
            paragraphStyleClone.Parent = paragraphStyle.Parent?.ToParagraphStyleClone();
            paragraphStyleClone.NextStyle = paragraphStyle.NextStyle?.ToParagraphStyleClone();
            
            return paragraphStyleClone;
        }

        private static TableStyleClone ToTableStyleDeepClone(TableStyle tableStyle)
        {
            var tableStyleClone = tableStyle.ToTableStyleClone();
            // Table styles have only a parent to follow, and it is cloned one level deep as well.
            tableStyleClone.Parent = tableStyle.Parent?.ToTableStyleClone();
            
            return tableStyleClone;
        }

        #endregion // Private Members
    }
}
