/*
 * Contract that, for a pair of start and end paragraphs, returns a read-only collection of tag
 * bookmarks, each paired with IsStart to mark it as a start or an end.
 */
using DevExpress.XtraRichEdit.Model;
using System.Collections.Generic;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	internal interface ILegacyBoundaryAnnotationsFinder
	{
		IReadOnlyCollection<(Bookmark TagBookmark, bool IsStart)> GetBoundaryTagBookmarksHavingTextType((Paragraph start, Paragraph end) boundaryParagraphs);
	}
}
