/*
 * Carries out drops that move an extended-taxonomy node into a different section. Each prepared
 * tree item gets a weak Drop handler. The first handler to see a drop marks the data as processed.
 * The move is then passed to the calculation-nodes and taxonomy-nodes moving services, in that
 * order.
 */
using System.Linq;
using System.Windows;
using Calculations.Contracts.Services;
using CommonServiceLocator;
using GalveRia.PrimaryTagsHierarchyPane.Behaviors.Base;
using Tagging.Contracts.TaxonomyExtension;
using TaxonomyData;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using static Common.Extensions.OptionExtensions;

namespace GalveRia.PrimaryTagsHierarchyPane.Behaviors
{
    internal sealed class ExtendedTaxonomyHierarchyDropBehavior : ExtendedTaxonomyHierarchyDragDropBehaviorBase
    {
        private const string IsAlreadyProcessedFormatName = "IsAlreadyProcessed";

        private IExtensionCalculationNodesMovingService _extensionCalculationNodesMovingService;
        private IExtensionTaxonomyNodesMovingService _extensionTaxonomyNodesMovingService;

        private IExtensionCalculationNodesMovingService ExtensionCalculationNodesMovingService =>
            _extensionCalculationNodesMovingService ??
            (_extensionCalculationNodesMovingService = ServiceLocator.Current.GetInstance<IExtensionCalculationNodesMovingService>());

        private IExtensionTaxonomyNodesMovingService ExtensionTaxonomyNodesMovingService =>
            _extensionTaxonomyNodesMovingService ??
            (_extensionTaxonomyNodesMovingService = ServiceLocator.Current.GetInstance<IExtensionTaxonomyNodesMovingService>());

        protected override void HandleItemPrepared(RadTreeViewItem treeViewItem)
        {
            // Removing before adding keeps one weak subscription per item even when the item is
            // prepared repeatedly.
            WeakEventManager<RadTreeViewItem, DragEventArgs>.RemoveHandler(treeViewItem, "Drop", OnDrop);
            WeakEventManager<RadTreeViewItem, DragEventArgs>.AddHandler(treeViewItem, "Drop", OnDrop);
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // The flag stored in the data object lets only the first Drop handler invoked for a
            // given drop act on it.
            var alreadyProcessed = e.Data.GetData(IsAlreadyProcessedFormatName);
            if (alreadyProcessed is bool isAlreadyProcessed && isAlreadyProcessed)
            {
                return;
            }

            e.Data.SetData(IsAlreadyProcessedFormatName, true);
            TryGetDragDropOptions(e.Data).MatchExec(HandleTreeNodeDrop);
        }

        private void HandleTreeNodeDrop(TreeViewDragDropOptions options)
        {
            // A drop that the drag-over checks turned off arrives with action None and is ignored.
            if (options.DropAction == DropAction.None ||
                options.DropPosition == DropPosition.None)
            {
                return;
            }

            var dragTargetParent = TryGetParentItem(options.DropPosition, options.DragSourceItem);
            var dropTargetParent = TryGetParentItem(options.DropPosition, options.DropTargetItem);
            // Drops within the same parent or the same section change nothing here; for example,
            // moving a node between two parents under one section node returns early.
            if (dragTargetParent == dropTargetParent || dragTargetParent.GetSectionNode() == dropTargetParent.GetSectionNode())
            {
                return;
            }

            var draggedItem = (TaxonomyNode)options.DraggedItems.Single();
            // Calculation nodes are moved before taxonomy nodes; Single throws when more than one
            // item is dragged.
            ExtensionCalculationNodesMovingService.MoveCalculationNodes(draggedItem, dropTargetParent);
            ExtensionTaxonomyNodesMovingService.MoveTaxonomyNodes(draggedItem, dropTargetParent);
        }
    }
}
