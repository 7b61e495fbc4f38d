/*
 * Adds DataGrid-specific parts to the drag-and-drop base. When a payload is filled, it hit tests
 * the pointer position and walks up the visual tree to the enclosing DataGridCell. It then stores
 * the cell's view model in the matching payload property. Drag-over and drop run their bound
 * commands only when CanExecute accepts the payload.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Controls.TableEditor.Infrastructure.DragDrop;
using Controls.TableEditor.ViewModels.DataCells;
using Controls.TableEditor.ViewModels.Headers;

namespace Controls.TableEditor.Behaviors {
    /// <summary>
    ///     Adds <see cref="DataGrid" /> specific drag and drop requirements.
    /// </summary>
    internal sealed class DataGridDragDropBehavior : DragDropBehaviorBase<DataGrid> {
        public static readonly DependencyProperty DragOverCommandProperty = DependencyProperty.Register(nameof(DragOverCommand),
            typeof(ICommand), typeof(DataGridDragDropBehavior), new PropertyMetadata(null));
        public static readonly DependencyProperty DropCommandProperty = DependencyProperty.Register(nameof(DropCommand),
            typeof(ICommand), typeof(DataGridDragDropBehavior), new PropertyMetadata(null));

        public ICommand DragOverCommand {
            get { return (ICommand) GetValue(DragOverCommandProperty); }
            set { SetValue(DragOverCommandProperty, value); }
        }

        public ICommand DropCommand {
            get { return (ICommand) GetValue(DropCommandProperty); }
            set { SetValue(DropCommandProperty, value); }
        }

        protected override void OnAttached() {
            AttachHandlers();
        }

        protected override void FillPayload(DataGrid associatedObject, DragEventArgs dragEventArgs, DragDropPayload payload) {
            FillTargetCell(associatedObject, dragEventArgs, payload);
        }

        protected override void ExecuteDragOverCommand(DragDropPayload payload) {
            // DragOverCommand is used without a null check, so it must be bound; the same holds
            // for DropCommand below.
            if (DragOverCommand.CanExecute(payload)) {
                DragOverCommand.Execute(payload);
            }
        }

        protected override void ExecuteDropCommand(DragDropPayload payload) {
            if (DropCommand.CanExecute(payload)) {
                DropCommand.Execute(payload);
            }
        }

        /// <summary>
        ///     Traverses the visual hierarchy in order to find the header row or data row with the data context containing an
        ///     anchor id.
        /// </summary>
        private void FillTargetCell(DataGrid dataGrid, DragEventArgs dragEventArgs, DragDropPayload payload) {
            // The position is taken relative to the grid, the same space VisualTreeHelper.HitTest
            // uses for it.
            HitTestResult result = VisualTreeHelper.HitTest(dataGrid, dragEventArgs.GetPosition(dataGrid));

            // If nothing is hit, the payload is left as it was.
            if (result?.VisualHit == null) {
                return;
            }

            DependencyObject visual = result.VisualHit;
            DataGridCell cell = null;

            // The hit is usually an inner visual such as a text element, so ancestors are checked
            // until a DataGridCell turns up.
            while (visual != null) {
                cell = visual as DataGridCell;
                if (cell != null) {
                    break;
                }

                visual = VisualTreeHelper.GetParent(visual);
            }

            // A null visual means no cell encloses the hit, so the payload stays unchanged.
            if (visual == null) {
                return;
            }

            // This expects the cell content to be a ContentControl wrapping a view model, as the
            // column classes generate it.
            var contentControl = (ContentControl) cell.Content;
            var header = contentControl.Content as HeaderViewModelBase;
            var typedDimensionHeaderViewModel = contentControl.Content as TypedDimensionHeaderViewModel;
            var dataCellViewModel = contentControl.Content as DataCellViewModel;

            // Only the first matching type is stored, in this order; the other payload properties
            // are not cleared.
            if (header != null) {
                payload.Header = header;
            }
            else if (typedDimensionHeaderViewModel != null) {
                payload.TypedDimensionHeader = typedDimensionHeaderViewModel;
            }
            else if (dataCellViewModel != null) {
                payload.DataCell = dataCellViewModel;
            }
        }
    }
}
