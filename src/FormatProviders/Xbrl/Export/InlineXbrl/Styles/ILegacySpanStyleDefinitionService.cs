/*
 * Returns a span style string from a paragraph and the TextRunStyleContainer holding its run
 * styles.
 */
using DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ILegacySpanStyleDefinitionService
	{
		string GetSpanStyle(
			Paragraph paragraph,
			TextRunStyleContainer textRunStyleContainer);
	}
}
