/*
 * Checks whether the annotation of a tag bookmark that starts at the given paragraph wraps several
 * blocks; isTableCell marks paragraphs in a table cell, and the outcome is a
 * ValidationLocationResult.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	internal interface ILegacyTagAnnotationLocationValidator
	{
		ValidationLocationResult ValidateThatTagAnnotationWrapsSeveralBlocks(
			Bookmark tagBookmark,
			Paragraph startParagraph,
			bool isTableCell
		);
	}
}
