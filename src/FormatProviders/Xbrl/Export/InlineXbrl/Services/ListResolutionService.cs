/*
 * Splits a section's list paragraphs into ListContainer runs and builds lookups from them.
 * CreateListContainers walks the paragraphs in order and closes the current run when the numbering
 * list changes or a non-list paragraph interrupts. It also closes the run when the table cell
 * changes or the level drops below the run's first level. The other two methods take those
 * containers. One maps each paragraph to a stack holding its container. The other merges all runs
 * of the same list into one ListItem tree nested by level.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    using Common.Extensions;
    using DevExpress.XtraRichEdit.Model;
    using EnsureThat;
    using FormatProviders.Xbrl.Export.InlineXbrl.Models;
    using MoreLinq;
    using System.Collections.Generic;
    using System.Linq;
    using SuccincT.Options;

    internal sealed class ListResolutionService : IListResolutionService
    {
        /// <summary>
        /// This -1 index stands for "no list run open". The scan compares against it to decide
        /// whether a run needs closing.
        /// </summary>
        private static readonly AbstractNumberingListIndex UndefinedListIndex = new AbstractNumberingListIndex(-1);

        private readonly LegacyInlineXbrlExportingContext _context;

        public ListResolutionService(LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        public IReadOnlyCollection<ListContainer> CreateListContainers(Section section)
        {
            List<ListContainer> containers = new List<ListContainer>();
            AbstractNumberingListIndex previousIndex = UndefinedListIndex;
            List<Paragraph> currentParagraphs = new List<Paragraph>();
            TableCell previousCell = null;

            for (ParagraphIndex i = section.FirstParagraphIndex; i <= section.LastParagraphIndex; i++)
            {
                Paragraph paragraph = _context.PieceTable.Paragraphs[i];
                if (paragraph.IsInList())
                {
                    // A different numbering list ends the open run, if there is one, and starts
                    // tracking the new list.
                    if (paragraph.GetAbstractNumberingListIndex() != previousIndex)
                    {
                        if (previousIndex != UndefinedListIndex)
                        {
                            containers.Add(new ListContainer(previousIndex, currentParagraphs));
                            currentParagraphs.Clear();
                        }
                        previousIndex = paragraph.GetAbstractNumberingListIndex();
                    }
                    else if (paragraph.GetCell() != previousCell ||
                             paragraph.ListLevelIndex < currentParagraphs.First().ListLevelIndex)
                    {
                        // The list is the same, but the paragraph is in a different cell or sits
                        // shallower than the run's first paragraph, so a new run starts. For
                        // example, levels 1, 2, 0 in one cell split before the 0.
                        containers.Add(new ListContainer(previousIndex, currentParagraphs));
                        currentParagraphs.Clear();
                    }
                    
                    currentParagraphs.Add(paragraph);
                }
                else
                {
                    // A non-list paragraph closes any open run and resets the tracked list.
                    if (previousIndex != UndefinedListIndex)
                    {
                        containers.Add(new ListContainer(previousIndex, currentParagraphs));
                        currentParagraphs.Clear();
                    }
                    previousIndex = UndefinedListIndex;
                }

                // The cell is recorded for every paragraph, including non-list ones, so the cell
                // check always compares with the paragraph just before.
                previousCell = paragraph.GetCell();
            }

            // This flushes the run still open when the section ends in a list paragraph.
            if (previousIndex != UndefinedListIndex)
            {
                containers.Add(new ListContainer(previousIndex, currentParagraphs));
            }

            return containers;
        }

        public IReadOnlyDictionary<Paragraph, Stack<ListContainer>> CreateListContainersByParagraph(
            IEnumerable<ListContainer> listContainers)
        {
            // ToDictionary throws if the same paragraph appears in more than one container. Each
            // stack starts with just that paragraph's container.
            return listContainers
                .SelectMany(lc => lc.Paragraphs.Select(p => (paragraph: p, container: lc)))
                .ToDictionary(x => x.paragraph, x => x.container.Yield().ToStack());
        }

        public IReadOnlyDictionary<AbstractNumberingListIndex, ListItemContainer> CreateListItemContainersByListIndex(
            IEnumerable<ListContainer> listContainers)
        {
            // Grouping by list index merges runs of the same list, even when other text separated
            // them, into one tree per list.
            return listContainers
                .GroupBy(lc => lc.ListIndex)
                .Select(g => (listIndex: g.Key, listItemContainer: ToListItemContainer(g.SelectMany(c => c.Paragraphs).ToReadOnly())))
                .ToDictionary(x => x.listIndex, x => x.listItemContainer);
        }

        /// <summary>
        /// Paragraphs at the shallowest level become top items, and deeper paragraphs hang under
        /// the last branch, with placeholder items filling skipped levels. For example, levels 0, 2
        /// make an item for the 0, a placeholder at level 1 under it, and then the level 2 item
        /// under that placeholder.
        /// </summary>
        private static ListItemContainer ToListItemContainer(IReadOnlyCollection<Paragraph> paragraphs)
        {
            ListItemContainer container = new ListItemContainer();
            int minLevelIndex = paragraphs.Select(p => p.ListLevelIndex).Min();

            foreach (Paragraph paragraph in paragraphs)
            {
                if (paragraph.ListLevelIndex == minLevelIndex)
                {
                    container.ListItems.Add(new ListItem(paragraph, minLevelIndex, container));
                    continue;
                }

                // When the first paragraph is deeper than the minimum, an empty top-level
                // placeholder is created to hold it.
                if (!container.ListItems.Any())
                {
                    container.ListItems.Add(new ListItem(minLevelIndex, container));
                }

                ListItem parentItem = container.ListItems.Last();
                // This descends along the last children until it reaches the level just above the
                // paragraph, or a leaf.
                while (parentItem.LevelIndex != paragraph.ListLevelIndex - 1 && parentItem.ListItems.Any())
                {
                    parentItem = parentItem.ListItems.Last();
                }

                // Placeholder items fill each missing level between the reached parent and the
                // paragraph.
                while (paragraph.ListLevelIndex - 1 != parentItem.LevelIndex)
                {
                    parentItem.ListItems.Add(new ListItem(parentItem.LevelIndex + 1, parentItem));
                    parentItem = parentItem.ListItems.Last();
                }

                parentItem.ListItems.Add(new ListItem(paragraph, paragraph.ListLevelIndex, parentItem));
            }

            return container;
        }
    }
}
