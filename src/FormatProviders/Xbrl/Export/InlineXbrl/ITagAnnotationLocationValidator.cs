/*
 * Layout-based counterpart of the legacy validator: the start is given as a RowWrapper instead of
 * a paragraph, and the enclosing container is passed as an untyped object instead of a table-cell
 * flag.
 */
using DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	internal interface ITagAnnotationLocationValidator
	{
		ValidationLocationResult ValidateThatTagAnnotationWrapsSeveralBlocks(
			Bookmark tagBookmark,
			RowWrapper startRowWrapper,
			object blockContainer
		);
	}
}
