/*
 * Declares block export over a start and end paragraph pair, either in one call with an action or
 * split in two steps. ExportStartOfBlock returns a BlockExportingContext, which ExportEndOfBlock
 * takes back to finish the block.
 */
using System;
using XtraModel = DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface ILegacyBlockExporter
    {
        void ExportBlock(
            (XtraModel.Paragraph StartParagraph, XtraModel.Paragraph EndParagraph) boundaryParagraphs,
            Action exportBlock, object blockContainer, object parentBlockContainer, bool isLastChildBlock);

        BlockExportingContext ExportStartOfBlock(
            (XtraModel.Paragraph StartParagraph, XtraModel.Paragraph EndParagraph) boundaryParagraphs,
            object blockContainer, object parentBlockContainer, bool isLastChildBlock);

        void ExportEndOfBlock(BlockExportingContext blockExportingContext);

    }
}
