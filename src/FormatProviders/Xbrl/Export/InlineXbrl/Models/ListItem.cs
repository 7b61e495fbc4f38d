/*
 * A node in a tree of list items. It can hold an optional paragraph and has child items. GetOrder
 * gives its zero-based position among siblings, with numbering restarts taken into account, and
 * GetLevel gives its nesting depth.
 */
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using SuccincT.Options;
using System.Collections.Generic;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class ListItem : IListItem
    {
        /// <summary>
        /// Builds a node without a paragraph, which can still have child items.
        /// </summary>
        public ListItem(int levelIndex, IListItem parent) : this(Option<Paragraph>.None(), levelIndex, parent)
        {
        }

        public ListItem(Option<Paragraph> paragraph, int levelIndex, IListItem parent)
        {
            Ensure.That(paragraph, nameof(paragraph)).IsNotNull();
            Ensure.That(parent, nameof(parent)).IsNotNull();

            Paragraph = paragraph;
            LevelIndex = levelIndex;
            Parent = parent;
        }

        public IList<ListItem> ListItems { get; } = new List<ListItem>();
        public Option<Paragraph> Paragraph { get; }
        public int LevelIndex { get; }
        public IListItem Parent { get; }

        /// <summary>
        /// Finds this item's index among its siblings, then scans backwards, starting with the item
        /// itself, for the nearest sibling whose list level has OverrideStart. The result is
        /// NewStart + index - i - 1. Example: index 3 with a restart at i = 1 and NewStart 5 gives
        /// 5 + 3 - 1 - 1 = 6. With no restart the plain index is returned. If the item is missing
        /// from its parent, IndexOf gives -1 and so does this method.
        /// </summary>
        public int GetOrder()
        {
            IOverrideListLevel GetParagraphListLevel(Paragraph paragraph)
            {
                return paragraph.DocumentModel.NumberingLists[paragraph.NumberingListIndex].Levels[paragraph.ListLevelIndex];
            }

            var index = Parent.ListItems.IndexOf(this);

            for (var i = index; i >= 0; i--)
            {
                if (Parent.ListItems[i].Paragraph.Match(out var paragraph) && GetParagraphListLevel(paragraph).OverrideStart)
                {
                    return GetParagraphListLevel(paragraph).NewStart + index - i - 1;
                }
            }

            return index;
        }

        /// <summary>
        /// Counts the ancestors, minus one. A direct child of a ListItemContainer, whose Parent is
        /// null, gets level 0.
        /// </summary>
        public int GetLevel()
        {
            var levelIndex = -1;
            IListItem parent = Parent;

            while (parent != null)
            {
                levelIndex++;
                parent = parent.Parent;
            }

            return levelIndex;
        }
    }
}
