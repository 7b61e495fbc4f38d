/*
 * Attaches a drag-over handler to each tree view item that decides, while something is over the
 * item, whether a drop is allowed and what cue to show. Segment moves are blocked beside the root,
 * in documents linked to a template, and where the name query rejects the dragged name under the
 * target. Moves within the same parent skip that name check. Taxonomy drags get a tagging cue, or
 * a prohibition cue for template-linked documents. Services come from the service locator on each
 * call.
 */
using System;
using Common.Extensions;
using Data;
using DocumentSegments.Helpers;
using DocumentSegments.Properties;
using DocumentSegments.ViewModels;
using CommonServiceLocator;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;

namespace DocumentSegments.Behaviors
{
    internal sealed class TreeViewDragOverBehavior:
        TreeViewDragDropBehaviorBase
    {
        protected override void ItemAction(RadTreeViewItem treeViewItem)
        {
            // Removing first keeps a single subscription when ItemAction runs again for the same
            // item.
            DragDropManager.RemoveDragOverHandler(treeViewItem,
                OnDragOver);



            // The true argument runs the handler even for drag-over events already marked handled.
            DragDropManager.AddDragOverHandler(treeViewItem,
                OnDragOver, true);
        }


        /// <summary>
        /// Segment drag data is checked first, then taxonomy data; any other payload, such as
        /// files or text from another application, is refused with no drop effect.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            DragDropHelper.GetDragDropOptions(e.Data)
                    .MatchExec(HandleSegmentItemDragOver,
                            () => DragDropHelper.GetTaxonomyViewDragItem(e.Data)
                                    .MatchExec(HandleTaxonomyItemDragOver,
                                            () => e.Effects = System.Windows.DragDropEffects.None));
        }


        private void HandleSegmentItemDragOver(TreeViewDragDropOptions options)
        {
            // Where the helper refuses the drop, nothing here changes the drop action or the
            // visual.
            if (!DragDropHelper.CanDrop(options))
            {
                return;
            }


            if(DragDropHelper.ShouldDropAsideRoot(options))
            {
                options.DropAction = DropAction.None;
                options.UpdateDragVisual();

                return;
            }

            if (IsDocumentLinkedToTemplate())
            {
                UpdateDragVisual(options,
                    Resources.OutlinePanelModificationProhibitionDragCueText);

                return;
            }

            var dragItem = DragDropHelper.GetDraggedItem(options);
            var dropTarget = DragDropHelper.GetDropTarget(options);

            // The name query carries no item id, so here it is skipped and the reorder is allowed.
            if (IsReorderOperationInTheSameParent(dragItem, dropTarget))
            {
                return;
            }

            // A hierarchy query runs on every drag-over event that gets this far.
            var errorMessage = CheckForDuplicateName(dropTarget, dragItem);

            if(string.IsNullOrWhiteSpace(errorMessage))
            {
                return;
            }

            UpdateDragVisual(options, errorMessage);
        }

        /// <summary>
        /// True from the query maps to null, and false maps to the fixed English message shown on
        /// the cue.
        /// </summary>
        private static string CheckForDuplicateName(IRaSegmentItemContainerViewModel dropTarget, IRaSegmentItemViewModel dragData)
        {
            var segmentHierarchyService = ServiceLocator.Current.GetInstance<IRaSegmentHierarchyService>();

            var currentDocumentService = ServiceLocator.Current.GetInstance<IRaCurrentDocumentService>();

            var checkSegmentItemNameQuery = new CheckSegmentItemNameQuery(currentDocumentService.CurrentDocument.Id)
            {
                ParentId = dropTarget.Id,
                SegmentItemName = dragData.Name
            };

            var isValidSegmentName = segmentHierarchyService.Execute(checkSegmentItemNameQuery);

            return isValidSegmentName ? null : "Item with the same name already exists in this folder";
        }

        private static void UpdateDragVisual(TreeViewDragDropOptions options, string errorMessage)
        {
            options.DropAction = DropAction.None;
            options.UpdateDragVisual();

            // With any other visual type, the drop stays blocked but shows no text.
            if (!(options.DragVisual is TreeViewDragVisual dragVisual))
            {
                return;
            }

            dragVisual.DropActionText = errorMessage;
        }

        /// <summary>
        /// Only the cue action and text change here; drop effects are left alone.
        /// </summary>
        private static void HandleTaxonomyItemDragOver(TaxonomyViewDragItem dragItem)
        {
            if (IsDocumentLinkedToTemplate())
            {
                dragItem.DragCueAction = TaxonomyViewDragCueAction.NotSet;
                dragItem.DragCueText = Resources.OutlinePanelModificationProhibitionDragCueText;

                return;
            }

            dragItem.DragCueAction = TaxonomyViewDragCueAction.TagSegmentItem;
            dragItem.DragCueText = Resources.TagSegmentItemDragCueText;
        }

        /// <summary>
        /// Resolved anew on every call, so it reflects the editor state at that moment.
        /// </summary>
        private static bool IsDocumentLinkedToTemplate()
        => ServiceLocator.Current
                .GetInstance<IDocumentEditorState>()
                .IsCurrentDocumentLinkedToTemplate;
    }
}
