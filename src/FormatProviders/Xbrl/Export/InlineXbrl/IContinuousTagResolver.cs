/*
 * Declares a yes-or-no check of a tag bookmark against a row for continuations.
 */
using XtraModel = DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface IContinuousTagResolver
    {
        bool DoTagsHaveContinuations(RowWrapper row, XtraModel.Bookmark tagBookmark);
    }
}
