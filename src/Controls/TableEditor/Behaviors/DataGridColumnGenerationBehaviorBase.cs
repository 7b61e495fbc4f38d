using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Controls.TableEditor.Behaviors {
    /// <summary>
    ///     Add columns to an <see cref="DataGrid" /> dynamically.
    /// </summary>
    internal abstract class DataGridColumnGenerationBehaviorBase : Behavior<DataGrid> {
        /// <summary>
        /// Changing the count regenerates all columns from scratch.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(nameof(Columns), typeof(int), typeof(DataGridColumnGenerationBehaviorBase),
                new PropertyMetadata(0, OnColumnsChanged));

        /// <summary>
        ///     Number of columns for the associated <see cref="DataGrid" />.
        /// </summary>
        public int Columns {
            get { return (int) GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        ///     Recreates the columns of the underlying <see cref="DataGrid" />.
        /// </summary>
        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var behavior = (DataGridColumnGenerationBehaviorBase) d;
            behavior.GenerateColumns();
        }

        /// <summary>
        ///     Creates the actual columns.
        /// </summary>
        protected override void OnAttached() {
            GenerateColumns();
        }

        /// <summary>
        ///     Creates the actual columns dependent upon <see cref="Columns" /> property.
        /// </summary>
        private void GenerateColumns() {
            DataGrid dataGrid = AssociatedObject;
            // The property can change before attachment. OnAttached then generates the columns.
            if (dataGrid == null) {
                return;
            }

            // Clearing first keeps the column count equal to Columns. Zero or a negative value
            // leaves the grid with no columns.
            dataGrid.Columns.Clear();

            for (var i = 0; i < Columns; i++) {
                dataGrid.Columns.Add(CreateColumn());
            }
        }

        /// <summary>
        ///     Create the actual column.
        /// </summary>
        protected abstract DataGridBoundColumn CreateColumn();
    }
}
