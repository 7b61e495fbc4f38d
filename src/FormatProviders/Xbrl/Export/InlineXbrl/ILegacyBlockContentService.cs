/*
 * Declares the same two checks as IBlockContentService, nesting and tag bookmark containment, for
 * the legacy path.
 */
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface ILegacyBlockContentService
    {
        bool IsNestedBlock(object rootBlockContainer, object childBlockContainer);

        bool DoesBlockContainTagBookmark(object blockContainer, XtraModel.Bookmark tagBookmark);
    }
}
