/*
 * Copies paragraph styles in a DevExpress rich-edit document, either into a ParagraphStyleClone or
 * into a new style created in a given document. CopyProperties drives every copy. It sets the name
 * and primary flag, then the character properties, then the paragraph properties, with line
 * spacing handled by its own method. Tab stops come last: they are rebuilt one by one inside a
 * BeginUpdateTabs/EndUpdateTabs pair opened on both styles.
 */
using System;

using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using Common.Styles;

namespace Common.DevExpressExtensions
{
    public static class ParagraphStyleExtensions
    {
        /// <summary>
        /// Produces a detached snapshot: a fresh ParagraphStyleClone filled from the source through
        /// CopyProperties.
        /// </summary>
        public static ParagraphStyleClone ToParagraphStyleClone(this ParagraphStyle paragraphStyle)
	    {
            ParagraphStyleClone paragraphStyleClone = new ParagraphStyleClone();
            paragraphStyleClone.CopyProperties(paragraphStyle);
            return paragraphStyleClone;
	    }

        /// <summary>
        /// The new style is created through the target document's style collection, so the source
        /// may belong to another document; all values are then copied over it.
        /// </summary>
        public static ParagraphStyle Clone(this ParagraphStyle paragraphStyle, Document document)
        {
            ParagraphStyle styleClone = document.ParagraphStyles.CreateNew();
            styleClone.CopyProperties(paragraphStyle);
            return styleClone;
        }
        
        /// <summary>
        /// Character properties are copied before paragraph properties, and tabs last, because tabs
        /// need their own update session rather than a plain property assignment.
        /// </summary>
        public static void CopyProperties(this ParagraphStyle destParagraphStyle, ParagraphStyle sourceParagraphStyle)
        {
            destParagraphStyle.Name = sourceParagraphStyle.Name;
            destParagraphStyle.Primary = sourceParagraphStyle.Primary;
            destParagraphStyle.CopyCharacterProperties(sourceParagraphStyle);
            destParagraphStyle.CopyParagraphProperties(sourceParagraphStyle);
            CloneTabs(destParagraphStyle, sourceParagraphStyle);
        }

        /// <summary>
        /// Works on any ParagraphPropertiesBase, so it serves styles and other paragraph property
        /// holders alike. Each listed property is assigned one by one; anything not listed stays as
        /// Reset left it, or as it was when the destination is default properties.
        /// </summary>
        public static void CopyParagraphProperties(this ParagraphPropertiesBase destParagraphProperties, ParagraphPropertiesBase sourceParagraphProperties)
        {
	        // Avoid to break chain of parent paragraphs
            if (!(destParagraphProperties is NativeDefaultParagraphProperties))
                destParagraphProperties.Reset();

            destParagraphProperties.Alignment = sourceParagraphProperties.Alignment;
            destParagraphProperties.BackColor = sourceParagraphProperties.BackColor;
            destParagraphProperties.ContextualSpacing = sourceParagraphProperties.ContextualSpacing;
            destParagraphProperties.FirstLineIndentType = sourceParagraphProperties.FirstLineIndentType;
            destParagraphProperties.FirstLineIndent = sourceParagraphProperties.FirstLineIndent;
            destParagraphProperties.KeepLinesTogether = sourceParagraphProperties.KeepLinesTogether;
            destParagraphProperties.KeepWithNext = sourceParagraphProperties.KeepWithNext;
            destParagraphProperties.LeftIndent = sourceParagraphProperties.LeftIndent;
            // Line spacing goes through its own method because its values must be set in a fixed
            // order.
            destParagraphProperties.CopyLineSpacingProperties(sourceParagraphProperties);
            destParagraphProperties.OutlineLevel = sourceParagraphProperties.OutlineLevel;
            destParagraphProperties.PageBreakBefore = sourceParagraphProperties.PageBreakBefore;
            destParagraphProperties.RightIndent = sourceParagraphProperties.RightIndent;
            destParagraphProperties.RightToLeft = sourceParagraphProperties.RightToLeft;
            destParagraphProperties.SpacingAfter = sourceParagraphProperties.SpacingAfter;
            destParagraphProperties.SpacingBefore = sourceParagraphProperties.SpacingBefore;
            destParagraphProperties.SuppressHyphenation = sourceParagraphProperties.SuppressHyphenation;
            destParagraphProperties.SuppressLineNumbers = sourceParagraphProperties.SuppressLineNumbers;
            destParagraphProperties.WidowOrphanControl = sourceParagraphProperties.WidowOrphanControl;
        }

        /// <summary>
        /// The type is assigned first so that the destination is already in Multiple mode by the
        /// time the multiplier is copied. Example: a source with Multiple and multiplier 1.5 yields
        /// a destination with both; a source with Exactly copies LineSpacing but leaves the
        /// destination multiplier untouched.
        /// </summary>
        public static void CopyLineSpacingProperties(this ParagraphPropertiesBase destParagraphProperties, ParagraphPropertiesBase sourceParagraphProperties)
        {
            destParagraphProperties.LineSpacingType = sourceParagraphProperties.LineSpacingType;
            destParagraphProperties.LineSpacing = sourceParagraphProperties.LineSpacing;
            if (sourceParagraphProperties.LineSpacingType == ParagraphLineSpacing.Multiple) // Множитель устанавливается только при установлении соответствующего интерлиньяжа, иначе - исключение
                destParagraphProperties.LineSpacingMultiplier = sourceParagraphProperties.LineSpacingMultiplier;
        }

        /// <summary>
        /// Opens update sessions on both tab collections and adds a new TabInfo per source tab with
        /// its alignment, deleted flag, leader and position. It then ends the destination session
        /// to apply the tabs and ends the source session to release it. An empty source adds
        /// nothing.
        /// </summary>
        private static void CloneTabs(ParagraphStyle destParagraphStyle, ParagraphStyle sourceParagraphStyle)
        {
            TabInfoCollection sourceTabs = sourceParagraphStyle.BeginUpdateTabs(false);
            TabInfoCollection destTabs = destParagraphStyle.BeginUpdateTabs(false);

            foreach (TabInfo sourceTab in sourceTabs)
                // Exception: "operation not supported on native objects for parent of type "paragraph". Use the parent "paragraph.range" instead." when set destParagraphStyle.Tabs
                destTabs.Add(new TabInfo
                                 {
                                     Alignment = sourceTab.Alignment,
                                     Deleted = sourceTab.Deleted,
                                     Leader = sourceTab.Leader,
                                     Position = sourceTab.Position
                                 });

            destParagraphStyle.EndUpdateTabs(destTabs);
            sourceParagraphStyle.EndUpdateTabs(sourceTabs);
        }
    }
}
