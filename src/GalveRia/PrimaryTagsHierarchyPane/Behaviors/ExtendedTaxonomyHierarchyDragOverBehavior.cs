/*
 * Validates drags over each tree item and forbids positions the extended taxonomy does not allow,
 * optionally showing a reason in the drag visual. Each drag-over first asks, through a domain
 * event, for the hierarchy drag visual. It then checks, in order: empty space, a template-linked
 * document, root-level or section parents, dragged items that are sections or non-removable, a
 * non-abstract target parent, and a name already present under the target parent.
 */
using System;
using System.Linq;
using Common.Events;
using CommonServiceLocator;
using GalveRia.PrimaryTagsHierarchyPane.Behaviors.Base;
using GalveRia.PrimaryTagsHierarchyPane.Events;
using GalveRia.Properties;
using Services.Presentation.Contracts;
using TaxonomyData;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using static Common.Extensions.OptionExtensions;

namespace GalveRia.PrimaryTagsHierarchyPane.Behaviors
{
    internal sealed class ExtendedTaxonomyHierarchyDragOverBehavior : ExtendedTaxonomyHierarchyDragDropBehaviorBase
    {
        private IDocumentEditorState _documentEditorState;

        /// <summary>
        /// Looked up lazily through the service locator on the first drag-over.
        /// </summary>
        private IDocumentEditorState DocumentEditorState =>
            _documentEditorState ?? (_documentEditorState = ServiceLocator.Current.GetInstance<IDocumentEditorState>());

        protected override void HandleItemPrepared(RadTreeViewItem treeViewItem)
        {
            // An item can be prepared more than once, so each handler is removed before it is
            // added to keep a single subscription; handledEventsToo lets it see events that are
            // already handled.
            DragDropManager.RemoveDragOverHandler(treeViewItem, OnDragOver);
            DragDropManager.AddDragOverHandler(treeViewItem, OnDragOver, true);

            DragDropManager.RemoveGiveFeedbackHandler(treeViewItem, OnGiveFeedback);
            DragDropManager.AddGiveFeedbackHandler(treeViewItem, OnGiveFeedback, true);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Asks the drag-initialize behavior to show the hierarchy visual, since the cursor is
            // over the tree rather than an editor.
            DomainEvents.Raise(new ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent(e.Data, isEditor: false));

            // Skips unmarked drags and drags that another behavior has already forbidden.
            if (!TryGetDragDropOptions(e.Data).Match(out var options) ||
                options.DropAction == DropAction.None)
            {
                return;
            }

            if (IsDraggingOnEmptySpace(options))
            {
                ForbidDrop(options);
                return;
            }

            if (DocumentEditorState.IsCurrentDocumentLinkedToTemplate)
            {
                ForbidDrop(options, Resources.PrimaryTagsPanelModificationProhibitionDragCueText);
                return;
            }

            // Both parents are resolved with the same drop position; for Before or After, a null
            // parent means the item sits at top level.
            var dragTargetParent = TryGetParentItem(options.DropPosition, options.DragSourceItem);
            var dropTargetParent = TryGetParentItem(options.DropPosition, options.DropTargetItem);
            var draggedItem = options.DraggedItems.Single() as TaxonomyNode;

            // a) node is moved within its parent
            // c) reordering is done at root level
            if (dragTargetParent?.ParentNode is null ||
                dropTargetParent?.ParentNode is null ||
                dropTargetParent.GetSectionNode() == dropTargetParent ||

                // reordering root node
                draggedItem is null ||
                draggedItem.GetSectionNode() == draggedItem ||

                // reordering tag owned by concept
                draggedItem is {IsNonRemovable: true})
            {
                // These rejections show no extra text in the drag visual.
                ForbidDrop(options);
                return;
            }

            // b) node is dragged within non-abstract parent
            if (!dropTargetParent.IsAbstract)
            {
                ForbidDrop(options,
                    Resources.TaxonomyNodeAddingToNonAbstractParentProhibitionDragCueText);
                return;
            }

            // d) duplicate node check
            if (dropTargetParent.Children.Any(tn => tn.Name == draggedItem.Name && tn != draggedItem))
            {
                // A node with the same name under the target parent blocks the drop, unless that
                // match is the dragged node itself, so moving within its own parent is not treated
                // as a duplicate.
                ForbidDrop(options,
                    Resources.DuplicateTaxonomyNodeAddingProhibitionDragCueText);
            }
        }

        private static void ForbidDrop(TreeViewDragDropOptions options)
        {
            options.DropAction = DropAction.None;
            options.UpdateDragVisual();
        }

        private static void ForbidDrop(TreeViewDragDropOptions options, string errorMessage)
        {
            ForbidDrop(options);

            // Without a TreeViewDragVisual the drop is still forbidden; only the message is not
            // shown.
            var dragVisual = options.DragVisual as TreeViewDragVisual;
            if (dragVisual is null)
            {
                return;
            }

            // Display additional error message.
            dragVisual.DropActionText = $" {errorMessage}";
        }

        /// <summary>
        /// Keeps the system cursors while the drag visual carries the feedback.
        /// </summary>
        private static void OnGiveFeedback(object sender, GiveFeedbackEventArgs e) => e.UseDefaultCursors = true;
    }
}
