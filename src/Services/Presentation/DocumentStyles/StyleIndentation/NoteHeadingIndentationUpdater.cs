/*
 * Indents the "Note" and "Note Sub" paragraph styles of the current segment. Each style also gets
 * a single left tab stop at the indent. Only the first style with each name is changed, and a name
 * that is missing is skipped.
 */
namespace Services.Presentation.DocumentStyles.StyleIndentation
{
    using Common.Extensions;
    using DevExpress.XtraRichEdit.API.Native;
    using SuccincT.Options;

    internal sealed class NoteHeadingIndentationUpdater : StyleIndentationUpdaterBase
    {
        public NoteHeadingIndentationUpdater() : base(false)
        {
        }

        protected override void ApplyIndentation(Document document, float indentationValue)
        {
            // TryFirst returns an option, and Match is true only when a style with that exact name
            // exists.
            if (document.ParagraphStyles
                .TryFirst(ps => ps.Name is "Note")
                .Match(out var noteStyle))
            {
                AddTab(noteStyle, indentationValue);

                noteStyle.LeftIndent = indentationValue;
                // Only "Note" also gets a first-line indent. For example, with a value of 36,
                // "Note" gets a left indent, a first-line indent and a tab at 36, while "Note Sub"
                // gets only the left indent and the tab.
                noteStyle.FirstLineIndent = indentationValue;
            }

            if (document.ParagraphStyles
                .TryFirst(ps => ps.Name is "Note Sub")
                .Match(out var noteSubStyle))
            {
                AddTab(noteSubStyle, indentationValue);

                noteSubStyle.LeftIndent = indentationValue;
            }
        }

        private static void AddTab(
            ParagraphPropertiesWithTabs paragraphPropertiesWithTabs,
            float indentationValue)
        {
            // The tabs are edited between BeginUpdateTabs and EndUpdateTabs. Clear removes every
            // existing tab stop, so afterwards the style has exactly one left tab at the
            // indentation value.
            var tabsCollection = paragraphPropertiesWithTabs.BeginUpdateTabs(false);

            tabsCollection.Clear();
            tabsCollection.Add(new TabInfo { Position = indentationValue, Alignment = TabAlignmentType.Left });

            paragraphPropertiesWithTabs.EndUpdateTabs(tabsCollection);
        }
    }
}
