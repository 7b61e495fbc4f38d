using System;
using System.Windows;
using System.Windows.Controls;
using Controls.TableEditor.ViewModels.DataCells;

namespace Controls.TableEditor.TableEditorControls {
    /// <summary>
    ///     The model data column.
    /// </summary>
    internal sealed class DataCellColumn : DataGridBoundColumn {
        /// <summary>
        /// Unlike the typed dimension column, there is no bound check here. Every row must hold a
        /// cell for each display index.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem) {
            var cellRow = (CellRowViewModel) dataItem;
            var dataCellStyle = (Style)cell.FindResource("DataCellStyle");

            // Recycled cells keep their content control, so the content is refreshed whenever the
            // row changes.
            cell.DataContextChanged += OnCellDataContextChanged;

            cell.Style = dataCellStyle;

            return new ContentControl {
                Content = cellRow.Cells[DisplayIndex]
            };
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem) {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     WPF does not initialize the bindings on the (recycled) cell container on row/data/row view model switches. This
        ///     method bypasses that by re-creating the data bindings.
        /// </summary>
        private void OnCellDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            var cell = (DataGridCell)sender;
            var cellRow = dependencyPropertyChangedEventArgs.NewValue as CellRowViewModel;
            if (cellRow == null)
                return;

            // This is only a guard against an index exactly one past the end. Larger display
            // indexes would still throw.
            if (DisplayIndex == cellRow.Cells.Length)
                return;

            ((ContentControl)cell.Content).Content = cellRow.Cells[DisplayIndex];
        }
    }
}
