/*
 * Declares checks on untyped block containers: nesting between two blocks, and whether a block
 * holds a tag bookmark.
 */
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface IBlockContentService
    {
        bool IsNestedBlock(object rootBlockContainer, object childBlockContainer);

        bool DoesBlockContainTagBookmark(object blockContainer, XtraModel.Bookmark tagBookmark);
    }
}
