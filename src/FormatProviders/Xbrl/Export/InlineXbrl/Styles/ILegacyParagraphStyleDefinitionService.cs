/*
 * Returns a style string for a model paragraph and can add a page break before it; that flag
 * defaults to false.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ILegacyParagraphStyleDefinitionService
	{
		string GetParagraphStyle(
			Paragraph paragraph,
			bool shouldAddPageBreakBefore = false);
	}
}
