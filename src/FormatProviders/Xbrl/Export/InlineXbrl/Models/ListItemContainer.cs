/*
 * The root of a list item tree. Parent has no setter and is never assigned, so it is always null,
 * which ends the upward walk in ListItem.GetLevel.
 */
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using MoreLinq;
using SuccincT.Options;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class ListItemContainer : IListItem
    {
        public IList<ListItem> ListItems { get; } = new List<ListItem>();
        public IListItem Parent { get; }

        /// <summary>
        /// Paragraphs at list level 0 are only searched among the top-level items. Other paragraphs
        /// are searched across the whole tree, depth-first. The result is the first item whose
        /// paragraph equals the given one by ==, or none.
        /// </summary>
        public Option<ListItem> TryFindListItem(Paragraph paragraph)
        {
            var listItems = paragraph.ListLevelIndex != 0 ? GetAllListItems(ListItems) : ListItems;

            return TryFindListItem(listItems, paragraph);
        }

        private static Option<ListItem> TryFindListItem(IEnumerable<ListItem> listItems, Paragraph paragraph)
        {
            return listItems.TryFirst(li => li.Paragraph.Match(out var listItemParagraph) && listItemParagraph == paragraph);
        }

        private static IEnumerable<ListItem> GetAllListItems(IEnumerable<ListItem> listItems)
        {
            // Yield emits each item before its descendants, giving a pre-order flattening.
            return listItems.SelectMany(li => li.Yield().Concat(GetAllListItems(li.ListItems)));
        }
    }
}
