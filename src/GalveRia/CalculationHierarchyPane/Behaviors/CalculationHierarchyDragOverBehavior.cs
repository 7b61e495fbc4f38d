/*
 * Validates drags over individual tree items and forbids moves that would break the hierarchy's
 * structure, putting a reason text into the drag cue. HandleItemPrepared attaches the handler to
 * each container. The checks then run in a fixed order: a drop already blocked, empty space, a
 * document linked to a template, a reorder under the same parent (allowed), type and parent
 * mismatches, a move to a different section, and a duplicate name.
 */
namespace GalveRia.CalculationHierarchyPane.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Base;

    using Calculations.Contracts.Models;

    using Common.Extensions;

    using Services.Presentation.Contracts;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.TreeView;
    using Telerik.Windows.DragDrop;

    using CommonResources = Properties.Resources;

    internal sealed class CalculationHierarchyDragOverBehavior : CalculationHierarchyDragDropBehaviorBase
    {
        private IDocumentEditorState _documentEditorState;

        /// <summary>
        /// Resolved from the service locator on first access and cached for the lifetime of the
        /// behavior.
        /// </summary>
        private IDocumentEditorState DocumentEditorState =>
            _documentEditorState ??
            (_documentEditorState = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDocumentEditorState>());

        protected override void HandleItemPrepared(RadTreeViewItem treeViewItem)
        {
            // Removing before adding keeps the handler attached once when the same container is
            // prepared again; otherwise it would run several times per drag-over.
            DragDropManager.RemoveDragOverHandler(treeViewItem, OnDragOver);
            DragDropManager.AddDragOverHandler(treeViewItem, OnDragOver, true);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            TryGetDragDropOptions(e.Data).MatchExec(HandleTreeNodeDragOver);
        }

        private void HandleTreeNodeDragOver(TreeViewDragDropOptions options)
        {
            // Leaves a drop that an earlier handler already set to None untouched, so that
            // handler's decision and cue stay in place.
            if (options.DropAction == DropAction.None) return;

            if (IsDraggingOnEmptySpace(options))
            {
                ForbidDrop(options, CommonResources.CalculatonHierarchyPanelDifferentModificationsProhibitionDragCueText);
                return;
            }

            if (DocumentEditorState.IsCurrentDocumentLinkedToTemplate)
            {
                ForbidDrop(options, CommonResources.CalculatonHierarchyPanelModificationProhibitionDragCueText);
                return;
            }

            // Both parents are resolved with the same drop position. For example, dropping Before
            // a node gives that node's parent, while dropping Inside a section gives the section.
            // Single throws when more than one item is being dragged.
            var dragSourceItemParent = TryGetParentItem(options.DropPosition, options.DragSourceItem);
            var dropTargetItemParent = TryGetParentItem(options.DropPosition, options.DropTargetItem);
            var draggedItem = options.DraggedItems.Single() as TreeNodeViewModel;
            // The same parent on both sides means a reorder among siblings, which is allowed
            // without further checks.
            if (dragSourceItemParent == dropTargetItemParent) return;

            // Because && binds tighter than ||, this reads as three rules: the root hierarchy
            // never moves, a section may only sit directly under the hierarchy, and a node may
            // never sit directly under it.
            if (draggedItem is CalculationHierarchy || draggedItem is CalculationSection && !(dropTargetItemParent is CalculationHierarchy) ||
                draggedItem is CalculationNode && dropTargetItemParent is CalculationHierarchy)
            {
                ForbidDrop(options, CommonResources.CalculatonHierarchyPanelDifferentModificationsProhibitionDragCueText);
                return;
            }

            // Only calculation nodes go through the section and name checks; any other item that
            // got this far is accepted.
            if (!(draggedItem is CalculationNode calculation)) return;

            // A null target parent, or a parent in a different section, is refused. For example, a
            // node from section S1 dropped Inside a node whose SectionId is S2 gives S1 != S2, so
            // the drop is forbidden.
            if (dropTargetItemParent == null || GetSectionId(dragSourceItemParent) != GetSectionId(dropTargetItemParent))
            {
                ForbidDrop(options, CommonResources.CalculationNodeMovingToAnotherSectionProhibitionDragCueText);
                return;
            }

            // If no child of the target parent has the dragged node's Value, the drop is allowed.
            if (GetChildren(dropTargetItemParent).All(c => c.Value != calculation.Value)) return;

            // A match that is the dragged node itself is not a conflict. Only a different child
            // with the same Value, for example a second "A", forbids the drop.
            if (GetChildren(dropTargetItemParent).Any(c => c == calculation)) return;

            ForbidDrop(options, CommonResources.CalculationNodeAddingWithDuplicateNameProhibitionDragCueText);
        }

        private static void ForbidDrop(TreeViewDragDropOptions options)
        {
            options.DropAction = DropAction.None;
            options.UpdateDragVisual();
        }

        /// <summary>
        /// The message is written only when the visual is a TreeViewDragVisual; the leading space
        /// separates it from the cue's existing content.
        /// </summary>
        private static void ForbidDrop(TreeViewDragDropOptions options, string errorMessage)
        {
            ForbidDrop(options);
            if (!(options.DragVisual is TreeViewDragVisual treeViewDragVisual)) return;
            treeViewDragVisual.DropActionText = $" {errorMessage}";
        }

        /// <summary>
        /// A section supplies its own Id and a node supplies its SectionId. Any other type,
        /// including the hierarchy root, throws.
        /// </summary>
        private static string GetSectionId(TreeNodeViewModel treeNodeViewModel)
        {
            if (treeNodeViewModel is CalculationSection calculationSectionContext) return calculationSectionContext.Id;

            if (treeNodeViewModel is CalculationNode calculationNodeContext) return calculationNodeContext.SectionId;

            throw new ArgumentOutOfRangeException($"Unsupported '{treeNodeViewModel.GetType().FullName}' tree node type");
        }

        /// <summary>
        /// A section's children are its Calculations and a node's are its Children. Any other type
        /// throws.
        /// </summary>
        private static IEnumerable<CalculationNode> GetChildren(TreeNodeViewModel treeNodeViewModel)
        {
            if (treeNodeViewModel is CalculationSection calculationSectionContext) return calculationSectionContext.Calculations;

            if (treeNodeViewModel is CalculationNode calculationNodeContext) return calculationNodeContext.Children;

            throw new ArgumentOutOfRangeException($"Unsupported '{treeNodeViewModel.GetType().FullName}' tree node type");
        }
    }
}
