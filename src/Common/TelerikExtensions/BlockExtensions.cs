/*
 * Maps a document block to its first or last paragraph: a paragraph is returned as is and a table
 * is delegated to the table helpers. Any other block type throws, and a null block throws
 * NullReferenceException when the message reads its type.
 */
using System;
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class BlockExtensions
    {
        public static Paragraph GetFirstParagraph(this Block block)
        {
            if (block is Paragraph paragraph)
            {
                return paragraph;
            }
            if (block is Table table)
            {
                return table.GetFirstTableParagraph();
            }
            throw new ArgumentOutOfRangeException("Unsupported '" + block.GetType().Name + "' block type");
        }

        public static Paragraph GetLastParagraph(this Block block)
        {
            if (block is Paragraph paragraph)
            {
                return paragraph;
            }
            if (block is Table table)
            {
                return table.GetLastTableParagraph();
            }
            throw new ArgumentOutOfRangeException("Unsupported '" + block.GetType().Name + "' block type");
        }
    }
}
