/*
 * Picks, for a document's table cells, tag anchors and XBRL tags, where each set comes from and
 * how it is updated, found and removed. If a repository is not empty, its own Items and methods
 * are exposed. If it is empty, its AddedButNotSavedItems list is used instead. In that case
 * updates do nothing and lookups go through dictionaries built once, at construction. Callers read
 * the properties and call the delegates the same way whichever source was chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Interfaces;

namespace Services.Serialization.DocumentOpening
{
    /// <summary>
    ///     Used when repositories are empty to support new document creation.
    ///     If repositories are empty constructor uses objects from an AddedButNotSavedItems collection and iterates over them instead of
    ///     performing queries to a database.
    /// </summary>
    internal sealed class TagCollectionContainer
    {
        /// <summary>
        /// Each repository is checked on its own, so cells may come from saved Items while tags
        /// come from the unsaved list.
        /// </summary>
        public TagCollectionContainer(IRatDocument document)
        {
            (Cells, UpdateCell) = GetCellItemsWithUpdateAction(document.TableCells);
            (TagAnchors, UpdateTagAnchor, FindTagAnchor) = GetTagAnchorsWithUpdateActionAndFindFunc(document.TagAnchors);

            InitializeTagRelatedProperties(document.XbrlTags);
        }

        public IReadOnlyCollection<ITableDataCellItem> Cells { get; }

        public Action<ITableDataCellItem> UpdateCell { get; }

        public IReadOnlyCollection<ITagAnchor> TagAnchors { get; }

        public Action<ITagAnchor> UpdateTagAnchor { get; }

        public Func<string, ITagAnchor> FindTagAnchor { get; }

        public IReadOnlyCollection<IXbrlTag> Tags { get; private set; }

        public Action<IXbrlTag> UpdateTag { get; private set; }

        public Func<string, IXbrlTag> FindTag { get; private set; }

        public Func<string, IXbrlTag> TryFindTag { get; private set; }

        public Action<IXbrlTag> RemoveTag { get; private set; }


        private static (IReadOnlyCollection<ITableDataCellItem>, Action<ITableDataCellItem>) GetCellItemsWithUpdateAction(ITableCellsRepository cellsRepository)
        {
            if (!cellsRepository.IsEmpty)
            {
                return (cellsRepository.Items, cellsRepository.Update);
            }

            // Unsaved items are not stored yet, so updates are dropped by a no-op delegate and the
            // unsaved collection is returned as is.
            return (cellsRepository.AddedButNotSavedItems, _ => { });
        }

        private static (IReadOnlyCollection<ITagAnchor>, Action<ITagAnchor>, Func<string, ITagAnchor>) GetTagAnchorsWithUpdateActionAndFindFunc(
            ITagAnchorsRepository tagAnchorsRepository)
        {
            if (!tagAnchorsRepository.IsEmpty)
            {
                return (tagAnchorsRepository.Items, tagAnchorsRepository.Update, tagAnchorsRepository.Find);
            }
            else
            {
                // Built once here, so anchors added later are not found. ToDictionary throws if
                // two anchors share an Id. The find delegate throws KeyNotFoundException for an
                // unknown id.
                var tagAnchorDictionary = tagAnchorsRepository.AddedButNotSavedItems.ToDictionary(t => t.Id);
                return (tagAnchorsRepository.AddedButNotSavedItems, _ => { }, id => tagAnchorDictionary[id]);
            }
        }

        private void InitializeTagRelatedProperties(IXbrlTagsRepository tagsRepository)
        {
            if (!tagsRepository.IsEmpty)
            {
                Tags = tagsRepository.Items;
                UpdateTag = tagsRepository.Update;
                FindTag = tagsRepository.Find;
                TryFindTag = tagsRepository.TryFind;
                RemoveTag = tagsRepository.Remove;
            }
            else
            {
                Tags = tagsRepository.AddedButNotSavedItems;
                UpdateTag = _ => { };
                // Snapshot of the unsaved tags keyed by Id; duplicate Ids make ToDictionary throw
                // during construction.
                var tagDictionary = Tags.ToDictionary(t => t.Id);
                FindTag = id => tagDictionary[id];
                // Uses a single-argument TryGetValue extension overload rather than the
                // dictionary's out-parameter method.
                TryFindTag = id => tagDictionary.TryGetValue(id);

                RemoveTag = tagsRepository.RemoveFromAddedButNotSavedItems;
            }
        }
    }
}
