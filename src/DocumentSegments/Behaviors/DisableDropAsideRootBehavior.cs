/*
 * Watches drag-over on a RadTreeView and blocks drops for which ShouldDropAsideRoot returns true.
 * Segment item drags get their tree drop action cancelled and their drag visual refreshed.
 * Taxonomy item drags get their drag cue cleared. Data of any other kind gets no drop effect. The
 * handler is registered on attach and removed on detach.
 */
using DocumentSegments.Helpers;
using System.Windows;
using System.Windows.Interactivity;
using Common.Extensions;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;

namespace DocumentSegments.Behaviors
{
    internal sealed class DisableDropAsideRootBehavior : Behavior<RadTreeView>
    {
        protected override void OnAttached()
        {
            // The true argument makes the handler run even after an inner element has marked the
            // event handled, so tree items cannot keep the drag from this check.
            DragDropManager.AddDragOverHandler(AssociatedObject, OnDragDrop, true);
        }

        protected override void OnDetaching()
        {
            DragDropManager.RemoveDragOverHandler(AssociatedObject, OnDragDrop);
        }

        private static void OnDragDrop(object sender, Telerik.Windows.DragDrop.DragEventArgs dragEventArgs)
        {
            // Segment item drags carry tree drag options; otherwise the data must be a taxonomy
            // item, and anything else, such as files from another application, is refused.
            DragDropHelper
                .GetDragDropOptions(dragEventArgs.Data)
                .MatchExec(
                    HandleSegmentItemDragDrop,
                    () =>
                    {
                        DragDropHelper
                            .GetTaxonomyViewDragItem(dragEventArgs.Data)
                            .MatchExec(
                                tvdi => HandleTaxonomyItemDragDrop(dragEventArgs, tvdi),
                                () => dragEventArgs.Effects = DragDropEffects.None);
                    }
                );
        }

        private static void HandleSegmentItemDragDrop(TreeViewDragDropOptions options)
        {
            if (!options.ShouldDropAsideRoot())
            {
                return;
            }

            // The drop action is cleared first so that UpdateDragVisual, called next, redraws the
            // cue as a refused drop.
            options.DropAction = DropAction.None;
            options.UpdateDragVisual();
        }

        private static void HandleTaxonomyItemDragDrop(RoutedEventArgs dragEventArgs, Data.TaxonomyViewDragItem taxonomyViewDragItem)
        {
            if (!dragEventArgs.ShouldDropAsideRoot())
            {
                return;
            }

            // TreeViewDropBehavior ignores taxonomy drops whose cue action is NotSet, so resetting
            // it here also stops the later Drop from tagging anything.
            taxonomyViewDragItem.DragCueAction = Data.TaxonomyViewDragCueAction.NotSet;
            taxonomyViewDragItem.DragCueText = string.Empty;
        }
    }
}
