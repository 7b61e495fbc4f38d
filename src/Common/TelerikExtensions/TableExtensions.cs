/*
 * Finds the paragraphs and cells at a table's edges by walking its first and last rows and cells.
 */
using System;
using System.Linq;
using Telerik.Windows.Documents.Model;
using ParagraphPair = System.ValueTuple<Telerik.Windows.Documents.Model.Paragraph, Telerik.Windows.Documents.Model.Paragraph>;

namespace Common.TelerikExtensions
{
    public static class TableExtensions
    {
        public static ParagraphPair GetBoundaryParagraphs(this Table table)
        {
            return new ParagraphPair(table.GetFirstTableParagraph(), table.GetLastTableParagraph());
        }

        public static Paragraph GetFirstTableParagraph(this Table table)
        {
            Block firstBlock = table.Rows.First.Cells.First.Blocks.First;
            // Descends into a nested table at the start of the first cell, so the result is the
            // first paragraph at any depth.
            if (firstBlock is Table t)                  return t.GetFirstTableParagraph();
            if (firstBlock is Paragraph p)              return p;

            throw new ArgumentOutOfRangeException("Unsupported '" + firstBlock?.GetType().Name + "' block type");
        }

        public static Paragraph GetLastTableParagraph(this Table table)
        {
            // Unlike the first-paragraph lookup, this skips nested tables instead of entering
            // them. For a last cell holding [Paragraph A, Table T] it returns A. With no direct
            // paragraph, LINQ Last throws InvalidOperationException.
            return table.Rows.Last.Cells.Last.Blocks.OfType<Paragraph>().Last();
        }

        public static TableCell GetFirstTableCell(this Table table)
        {
            return table.Rows.First.Cells.First;
        }

        public static TableCell GetLastTableCell(this Table table)
        {
            return table.Rows.Last.Cells.Last;
        }

    }
}
