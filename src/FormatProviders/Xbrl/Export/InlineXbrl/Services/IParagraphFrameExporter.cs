/*
 * A contract for writing one paragraph frame to the export output, given its parent rectangle and
 * the table layout context.
 */
using System.Drawing;
using DevExpress.XtraRichEdit.Layout;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    internal interface IParagraphFrameExporter
    {
        void TryExport(ParagraphFrameBox paragraphFrame, Rectangle parentRect, TableContext tableContext);
    }
}
