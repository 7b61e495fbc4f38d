/*
 * Pairs a text run with an integer offset into it for row export. Neither value is checked.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class RowExporterContext
    {
        public RowExporterContext(TextRunBase textRunBase, int textRunBaseOffset)
        {
            TextRunBase = textRunBase;
            TextRunBaseOffset = textRunBaseOffset;
        }

        public TextRunBase TextRunBase { get; }
        public int TextRunBaseOffset { get; }
    }
}
