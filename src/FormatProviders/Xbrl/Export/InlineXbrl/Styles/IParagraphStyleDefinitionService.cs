/*
 * Layout-based paragraph style lookup: the style string is built from a RowWrapper, not from a
 * paragraph.
 */
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface IParagraphStyleDefinitionService
	{
		string GetParagraphStyle(
			RowWrapper rowWrapper);
	}
}
