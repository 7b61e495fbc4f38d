/*
 * Both methods take a paragraph and a callback that exports it, and both return a ParagraphIndex
 * of the same type the callback yields, so an implementation can surround either the paragraph or
 * only its content.
 */
using System;
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
	internal interface IParagraphEnvironmentExporter
	{
		ParagraphIndex ExportParagraph(
			Paragraph paragraph,
			Func<ParagraphIndex> exportParagraph
		);

		ParagraphIndex ExportParagraphContent(
			Paragraph paragraph,
			Func<ParagraphIndex> exportParagraph
		);
	}
}
