/*
 * Answers where the current selection of a RichEditControl lies, so callers can tell whether
 * body-text or table operations apply. The table check narrows to a single table, collects the
 * cells touched by the selection ranges and requires them to form a continuous rectangle.
 */
using System;
using System.Linq;

using DevExpress.XtraRichEdit.Model;

using DevExpress.XtraRichEdit.API.Native;
using DevExpress.Xpf.RichEdit;
using Common.Extensions;
using SuccincT.Options;
using Table = DevExpress.XtraRichEdit.API.Native.Table;

namespace Common.DevExpressExtensions
{
    public static class RichEditControlExtensions
    {
        /// <summary>
        /// True only when the selection is in the main body, outside any text box, header or
        /// footer, comment, footnote or endnote.
        /// </summary>
        public static bool IsSuitableSelection(this RichEditControl editor)
        {
            return !editor.IsSelectionInTextBox &&
                 !editor.IsSelectionInHeaderOrFooter &&
                 !editor.IsSelectionInComment &&
                 !editor.IsSelectionInFootnoteOrEndnote();
        }

        private static bool IsSelectionInFootnoteOrEndnote(this RichEditControl editor)
        {
            // The footnote and endnote flags live on the internal DocumentModel's selection piece
            // table, so the public Model is cast to it; the cast throws if Model is another type.
            DocumentModel model = (DocumentModel)editor.Model;
            return model.Selection.PieceTable.IsFootNote || model.Selection.PieceTable.IsEndNote;
        }

        public static bool IsSelectionInsideSingleTable(this RichEditControl editor)
        {
            // Requires both that the selection is in a table and that exactly one table is found
            // from it.
            return editor.IsSelectionInTable() && editor.Document.GetTablesFromSelection().Count() == 1;
        }

        public static bool IsSelectionSuitableForTableOperations(this RichEditControl editor)
        {
            Table table;
            // Fails early when the selection is outside a table or when TrySingle's option does
            // not match a table; table is only usable after a successful match.
            if (!editor.IsSelectionInTable() ||
                !editor.Document.GetTablesFromSelection().TrySingle().Match(out table))
                return false;

            // A cell counts as selected when any selection range contains its range start;
            // Distinct drops cells reached through several ranges before the context checks their
            // shape.
            SelectedCellsContext selectedCellsContext = new SelectedCellsContext(editor.Document.Selections.SelectMany(s => table.Rows.SelectMany(r => r.Cells).Where(c => s.Contains(c.Range.Start))).Distinct().ToList(), table);
            return selectedCellsContext.IsSelectionContinuous() &&
                   selectedCellsContext.DoCellsFormRectangularArray();
        }
    }
}
