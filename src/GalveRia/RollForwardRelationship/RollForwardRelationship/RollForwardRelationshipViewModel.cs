/*
 * Lets the user choose which anchor the current anchor rolls forward to, from a hierarchy the
 * service builds for the current anchor's id. The full list, with a None entry first, is kept
 * unchanged. The filter replaces Hierarchy with a filtered copy of that list or restores the full
 * list. The initial selection comes from the anchor's stored RollForwardDO, and confirming writes
 * the chosen leaf's anchor id back to it.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using MoreLinq;
using Common.Extensions;
using Common.Interaction;
using Data;
using GalveRia.RollForwardRelationship.Data;
using GalveRia.RollForwardRelationship.Services;
using Services.Presentation.Contracts;

namespace GalveRia.RollForwardRelationship.RollForwardRelationship
{
    internal sealed class RollForwardRelationshipViewModel : ConfirmationDialogViewModelBase, IDocumentEditorStateAware
    {
        private readonly ITagAnchor _currentAnchor;
        private readonly IRollForwardRelationshipHierarchyService _rollForwardRelationshipHierarchyService;
        private readonly IReadOnlyCollection<RollForwardRelationshipHierarchyNode> _nonFilteredHierarchy;
        private IReadOnlyCollection<RollForwardRelationshipHierarchyNode> _hierarchy;
        private RollForwardRelationshipHierarchyNode _selectedItem;
        private string _filter;

        public RollForwardRelationshipViewModel(
            ITagAnchor currentAnchor,
            IRollForwardRelationshipHierarchyService rollForwardRelationshipHierarchyService,
            IDocumentEditorState documentEditorState
        )
        {
            _currentAnchor = currentAnchor;
            _rollForwardRelationshipHierarchyService = rollForwardRelationshipHierarchyService;
            DocumentEditorState = documentEditorState;

            // The None sentinel is prepended so it can be picked; confirming with it selected
            // stores a null RollForwardDO.
            _nonFilteredHierarchy = RollForwardRelationshipHierarchyNone.Instance.Yield<RollForwardRelationshipHierarchyNode>().Concat(rollForwardRelationshipHierarchyService.Get(currentAnchor.Id))
                .ToReadOnly();
            Hierarchy = _nonFilteredHierarchy;

            // An empty RollForwardDO selects None. A stored id that no leaf in the hierarchy
            // carries selects the Deleted sentinel, so something is always selected.
            SelectedItem = !string.IsNullOrEmpty(currentAnchor.RollForwardDO)
                ? TryGetSelectedItem(Hierarchy, currentAnchor.RollForwardDO) ?? RollForwardRelationshipHierarchyDeleted.Instance
                : RollForwardRelationshipHierarchyNone.Instance;
        }

        public IReadOnlyCollection<RollForwardRelationshipHierarchyNode> Hierarchy
        {
            get => _hierarchy;
            set => SetValue(ref _hierarchy, value);
        }

        public RollForwardRelationshipHierarchyNode SelectedItem
        {
            get => _selectedItem;
            set => SetValue(ref _selectedItem, value);
        }

        protected override void DoConfirm()
        {
            // Only a leaf yields an id. None, Deleted or a folder store null, so confirming while
            // Deleted is selected clears the stored id.
            _currentAnchor.RollForwardDO = (SelectedItem as RollForwardRelationshipHierarchyLeaf)?.Anchor.Id;

            base.DoConfirm();
        }

        public string Filter
        {
            get => _filter;
            set
            {
                if (!SetValue(ref _filter, value))
                {
                    return;
                }

                // Surrounding spaces are ignored, so "  ab " filters the same as "ab".
                ApplyFilter(Filter.Trim());
            }
        }

        public IDocumentEditorState DocumentEditorState { get; }

        /// <summary>
        /// Depth-first search that descends into each folder before moving along the list. It
        /// returns the first leaf whose anchor id equals id, or null when no leaf matches.
        /// </summary>
        private static RollForwardRelationshipHierarchyNode TryGetSelectedItem(IEnumerable<RollForwardRelationshipHierarchyNode> nodes, string id)
        {
            foreach (RollForwardRelationshipHierarchyNode node in nodes)
            {
                if (node is RollForwardRelationshipHierarchyFolder folder)
                {
                    RollForwardRelationshipHierarchyNode selectedItem = TryGetSelectedItem(folder.Children, id);
                    if (selectedItem == null)
                    {
                        continue;
                    }

                    return selectedItem;
                }

                if (node is RollForwardRelationshipHierarchyLeaf leaf && leaf.Anchor.Id == id)
                {
                    return leaf;
                }
            }

            return null;
        }

        private void ApplyFilter(string filter)
        {
            // Each filter starts from the unfiltered list, so successive filter texts do not
            // narrow one another. Blank text restores the full list.
            Hierarchy = !string.IsNullOrWhiteSpace(filter)
                ? _rollForwardRelationshipHierarchyService.Filter(_nonFilteredHierarchy, filter)
                : _nonFilteredHierarchy;
        }
    }
}
