using System;
using System.Windows;
using System.Windows.Controls;
using Controls.TableEditor.ViewModels.DataCells;

namespace Controls.TableEditor.TableEditorControls {
    internal sealed class TypedDimensionHeaderColumn : DataGridBoundColumn
    {
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // The row view model is the grid's item. Any other item type makes this cast throw.
            var cellRow = (CellRowViewModel)dataItem;
            var typedDimenstionCellStyle = (Style)cell.FindResource("TypedDimensionCellStyle");

            // The handler is added on every element generation, so a recycled cell may get it more
            // than once. Each run assigns the same content, so the repeats are harmless.
            cell.DataContextChanged += OnCellDataContextChanged;

            cell.Style = typedDimenstionCellStyle;

            // A display index equal to the cell count produces an empty cell rather than an index
            // out of range.
            if (DisplayIndex == cellRow.Cells.Length)
                return null;

            return new ContentControl
            {
                Content = cellRow.Cells[DisplayIndex]
            };
        }

        /// <summary>
        /// The column is read only, so editing elements are never expected.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     WPF does not initialize the bindings on the (recycled) cell container on row/data/row view model switches. This
        ///     method bypasses that by re-creating the data bindings.
        /// </summary>
        private void OnCellDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var cell = (DataGridCell)sender;
            var cellRow = dependencyPropertyChangedEventArgs.NewValue as CellRowViewModel;
            if (cellRow == null)
                return;

            // This uses the same bound as element generation.
            if (DisplayIndex == cellRow.Cells.Length)
                return;

            ((ContentControl) cell.Content).Content = cellRow.Cells[DisplayIndex];
        }
    }
}
