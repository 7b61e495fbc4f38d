/*
 * Declares a lookup that takes a range's first and last rows and returns tag bookmarks, each
 * paired with a can-have-content flag.
 */
using System.Collections.Generic;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface IBoundaryAnnotationsFinder
    {
        IReadOnlyCollection<(XtraModel.Bookmark tagBookmark, bool canHaveContent)> GetBoundaryTagBookmarksHavingTextType((RowWrapper firstRow, RowWrapper lastRow) boundaryRows);
    }
}
