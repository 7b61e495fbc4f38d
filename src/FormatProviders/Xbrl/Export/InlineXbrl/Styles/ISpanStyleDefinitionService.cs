/*
 * Provides two span lookups. The first returns a class name from the paragraph, its run styles and
 * the largest font size in the row. The second returns an inline style from the row, the styles
 * and the text, with an optional box left offset.
 */
using DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ISpanStyleDefinitionService
	{
		string GetSpanClass(
			Paragraph paragraph,
			TextRunStyleContainer styleContainer,
			float maxFontSizeInRow);

		string GetSpanStyle(
			RowWrapper rowWrapper,
			TextRunStyleContainer styleContainer,
			string text,
			bool shouldAddBoxLeftOffsetIfNeeded);
	}
}
