/*
 * Pairs a tag bookmark with the block container it is exported in; the container can be replaced,
 * but the bookmark cannot.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class TagExportingContext
    {
        public TagExportingContext(object blockContainer, Bookmark tagBookmark)
        {
            BlockContainer = blockContainer;
            TagBookmark = tagBookmark;
        }

        public object BlockContainer { get; set; }

        public Bookmark TagBookmark { get; }
    }
}
