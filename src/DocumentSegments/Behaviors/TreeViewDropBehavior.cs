/*
 * Handles drops onto the items of a RadTreeView. Each prepared item container gets a Drop handler,
 * and the first handler to see a drop flags the drag data so later ones skip it. A taxonomy drop
 * with a set cue raises a tag request for the dragged item. A segment item drop updates the
 * dragged item's order, then either reorders it within its parent or moves it to the drop target
 * through the bound commands. Segment item drops are refused when ShouldDropAsideRoot is true or
 * the current document is linked to a template.
 */
using Data;
using DocumentSegments.Helpers;
using DocumentSegments.ViewModels;
using DocumentSegments.ViewModels.CommandPayloads;
using Services.Contracts.Events;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using CommonServiceLocator;
using Services.Presentation.Contracts;
using SuccincT.Options;
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;

namespace DocumentSegments.Behaviors
{
    internal sealed class TreeViewDropBehavior : TreeViewDragDropBehaviorBase
    {
        /// <summary>
        /// Key stored in the drag data object itself, so every item handler in one drag operation
        /// sees the same flag.
        /// </summary>
        private const string IsAlreadyProcessedParameterName = @"IsAlreadyProcessed";

        public static readonly DependencyProperty MoveSegmentItemCommandProperty =
            DependencyProperty.Register("MoveSegmentItemCommand", typeof(ICommand), typeof(TreeViewDropBehavior), new PropertyMetadata(null));
        
        public static readonly DependencyProperty ReorderSegmentItemCommandProperty =
            DependencyProperty.Register("ReorderSegmentItemCommand", typeof(ICommand), typeof(TreeViewDropBehavior), new PropertyMetadata(null));

        public ICommand MoveSegmentItemCommand
        {
            get => (ICommand) GetValue(MoveSegmentItemCommandProperty);
            set => SetValue(MoveSegmentItemCommandProperty, value);
        }

        public ICommand ReorderSegmentItemCommand
        {
            get => (ICommand) GetValue(ReorderSegmentItemCommandProperty);
            set => SetValue(ReorderSegmentItemCommandProperty, value);
        }

        protected override void ItemAction(RadTreeViewItem treeViewItem)
        {
            // Removing first keeps a single handler on a container that is prepared again.
            WeakEventManager<RadTreeViewItem, DragEventArgs>.RemoveHandler(treeViewItem, nameof(AssociatedObject.Drop), OnDrop);
            WeakEventManager<RadTreeViewItem, DragEventArgs>.AddHandler(treeViewItem, nameof(AssociatedObject.Drop), OnDrop);
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Drop is a routed event that bubbles through nested tree items that each carry this
            // handler, so the flag lets only the first of them act.
            var alreadyProcessed = e.Data.GetData(IsAlreadyProcessedParameterName);

            if (alreadyProcessed != null && (bool)alreadyProcessed)
            {
                return;
            }

            e.Data.SetData(IsAlreadyProcessedParameterName, true);

            e.Data
                .GetTaxonomyViewDragItem()
                .MatchExec(
                    tvdi => HandleTaxonomyItemDrop(tvdi, e.GetDraggedItem()),
                    () => HandleSegmentItemDrop(sender, e)
                );
        }

        private static void HandleTaxonomyItemDrop(Data.TaxonomyViewDragItem taxonomyViewDragItem, Option<DocumentSegments.ViewModels.IRaSegmentHierarchyItemViewModel> draggedItem)
        {
            // A NotSet cue means the drop was not accepted, as DisableDropAsideRootBehavior
            // arranges near the root.
            if (taxonomyViewDragItem.DragCueAction == Data.TaxonomyViewDragCueAction.NotSet)
            {
                return;
            }

            // No event is raised when there is no dragged item.
            draggedItem.MatchExec(di => DomainEvents.Raise(new TagSegmentItemRequestedEvent(di.Id)));
        }

        private void HandleSegmentItemDrop(object sender, DragEventArgs e)
        {
            // Drops onto the root item's container are ignored.
            if (((RadTreeViewItem)sender).DataContext is IRaSegmentHierarchyRootViewModel)
            {
                return;
            }

            // Only drops whose effects include Move are handled.
            if (!e.Effects.HasFlag(DragDropEffects.Move))
            {
                return;
            }

            e.Data
                .GetDragDropOptions()
                .MatchExec(
                    HandleSegmentItemDrop,
                    () => { }
                );
        }

        private void HandleSegmentItemDrop(TreeViewDragDropOptions options)
        {
            if (options.DropAction == DropAction.None)
            {
                return;
            }

            if (options.DropPosition == DropPosition.Inside)
            {
                return;
            }

            // Resolved on each drop so the template link state is read at that moment.
            var currentDocumentState = ServiceLocator.Current.GetInstance<IDocumentEditorState>();

            if (options.ShouldDropAsideRoot() || currentDocumentState.IsCurrentDocumentLinkedToTemplate)
            {
                CancelDrop(options);
                return;
            }

            var draggedItem = options.GetDraggedItem();
            var dropTarget = options.GetDropTarget();
            var order = options.GetOrder();

            // Order and the changed mark are set before the commands run and stay set even if
            // CanExecute then refuses.
            draggedItem.Order = order;
            draggedItem.MarkAsChanged();

            // Example: dropping between siblings of the same folder reorders; dropping beside
            // items of another folder moves the item there.
            if (IsReorderOperationInTheSameParent(draggedItem, dropTarget))
            {
                PerformReorder(draggedItem);
            }
            else
            {
                PerformMove(draggedItem, dropTarget);
            }
        }

        private static void CancelDrop(TreeViewDragDropOptions options)
        {
            options.DropAction = DropAction.None;
            options.UpdateDragVisual();
        }

        private void PerformReorder(DocumentSegments.ViewModels.IRaSegmentItemViewModel draggedItem)
        {
            if (!ReorderSegmentItemCommand.CanExecute(draggedItem))
            {
                return;
            }

            ReorderSegmentItemCommand.Execute(draggedItem);
        }

        private void PerformMove(DocumentSegments.ViewModels.IRaSegmentItemViewModel draggedItem, DocumentSegments.ViewModels.IRaSegmentItemContainerViewModel dropTarget)
        {
            var payload = new MoveSegmentItemCommandPayload(draggedItem, dropTarget);
            if (!MoveSegmentItemCommand.CanExecute(payload))
            {
                return;
            }

            MoveSegmentItemCommand.Execute(payload);
            // Only a move reassigns the parent, after the command has run; a reorder leaves it
            // unchanged.
            draggedItem.Parent = dropTarget;
        }
    }
}
