/*
 * Drag-drop behavior for a Grid that works out which header the pointer is over and passes the
 * payload to bound commands. For each drag-over or drop, FillTargetHeader hit-tests the pointer
 * position. It then walks up the visual tree until it reaches a column header view or a
 * typed-dimension row header view, and stores that view's DataContext as the payload's header. If
 * no such view is found, the header stays unset. Each command runs only when its CanExecute
 * accepts the payload.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Controls.TableEditor.Infrastructure.DragDrop;
using Controls.TableEditor.ViewModels.Headers;
using Controls.TableEditor.Views;

namespace Controls.TableEditor.Behaviors
{
    internal sealed class GridDragDropBehavior : DragDropBehaviorBase<Grid>
    {
        public static readonly DependencyProperty DragOverCommandProperty =
            DependencyProperty.Register(nameof(DragOverCommand), typeof(System.Windows.Input.ICommand),
                                        typeof(GridDragDropBehavior), new PropertyMetadata(default(System.Windows.Input.ICommand)));
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register(nameof(DropCommand), typeof(System.Windows.Input.ICommand),
                                        typeof(GridDragDropBehavior), new PropertyMetadata(default(System.Windows.Input.ICommand)));


        public System.Windows.Input.ICommand DragOverCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(DragOverCommandProperty); }
            set { SetValue(DragOverCommandProperty, value); }
        }
        public System.Windows.Input.ICommand DropCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(DropCommandProperty); }
            set { SetValue(DropCommandProperty, value); }
        }

        // overriding
        protected override void OnAttached()
        {
            AttachHandlers();
        }

        protected override void FillPayload(Grid associatedObject, DragEventArgs dragEventArgs, DragDropPayload payload)
        {
            FillTargetHeader(associatedObject, dragEventArgs, payload);
        }
        protected override void ExecuteDragOverCommand(DragDropPayload payload)
        {
            // Both commands must be bound; calling CanExecute on a null command throws
            // NullReferenceException.
            if (DragOverCommand.CanExecute(payload))
                DragOverCommand.Execute(payload);
        }
        protected override void ExecuteDropCommand(DragDropPayload payload)
        {
            if (DropCommand.CanExecute(payload))
                DropCommand.Execute(payload);
        }

        // helpers
        private void FillTargetHeader(Grid grid, DragEventArgs dragEventArgs, DragDropPayload payload)
        {
            var hitTestResult = VisualTreeHelper.HitTest(grid, dragEventArgs.GetPosition(grid));
            if (hitTestResult.VisualHit == null)
                return;

            DependencyObject visualHit = hitTestResult.VisualHit;

            ColumnHeaderView columnHeaderView = null;
            TypedDimensionRowHeaderView typedDimensionRowHeaderView = null;
            // The walk stops at the nearest matching ancestor, so the innermost header view under
            // the pointer wins.
            while (visualHit != null)
            {
                columnHeaderView = visualHit as ColumnHeaderView;
                typedDimensionRowHeaderView = visualHit as TypedDimensionRowHeaderView;
                if (columnHeaderView != null || typedDimensionRowHeaderView != null)
                    break;

                visualHit = VisualTreeHelper.GetParent(visualHit);
            }

            // The walk reached the root without finding a header view, so the payload keeps no
            // header.
            if (visualHit == null)
                return;

            // Either view's DataContext must be a HeaderViewModelBase; any other type throws
            // InvalidCastException.
            payload.Header = columnHeaderView != null ? (HeaderViewModelBase)columnHeaderView.DataContext : (HeaderViewModelBase)typedDimensionRowHeaderView.DataContext;
        }
    }
}
