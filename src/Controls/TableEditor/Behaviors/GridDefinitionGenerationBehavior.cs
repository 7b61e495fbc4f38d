using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Controls.TableEditor.Behaviors
{
    /// <summary>
    /// Rebuilds a Grid's row and column definitions from the Rows and Columns counts.
    /// </summary>
    internal sealed class GridDefinitionGenerationBehavior : Behavior<Grid>
    {
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register(nameof(Rows), typeof(int), typeof(GridDefinitionGenerationBehavior),
                                        new PropertyMetadata(0, OnRowsChanged));
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(nameof(Columns), typeof(int), typeof(GridDefinitionGenerationBehavior),
                                        new PropertyMetadata(0, OnColumnsChanged));


        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }


        /// <summary>
        /// Either count changing regenerates both sets of definitions; zero or a negative count
        /// leaves that set empty.
        /// </summary>
        private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (GridDefinitionGenerationBehavior)d;
            behavior.GenerateRowDefinitions();
            behavior.GenerateColumnDefinitions();
        }
        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (GridDefinitionGenerationBehavior)d;
            behavior.GenerateRowDefinitions();
            behavior.GenerateColumnDefinitions();
        }

        // overriding
        protected override void OnAttached()
        {
            // Values bound before attachment found no grid, so the definitions are generated again
            // here.
            GenerateRowDefinitions();
            GenerateColumnDefinitions();
        }

        // helpers
        private void GenerateRowDefinitions()
        {
            var grid = AssociatedObject;
            if (grid == null)
                return;

            // Clearing first keeps the number of definitions equal to Rows rather than adding to
            // earlier ones.
            grid.RowDefinitions.Clear();
            for (int i = 0; i < Rows; i++)
            {
                // the height of a row will be set to "Auto" in XAML at the stage of binding;
                // however, the implementation is bug-ridden, so we set to an arbitrary fixed value here
                grid.RowDefinitions.Add(new RowDefinition { MinHeight = Constants.MinRowHeight });
            }
        }

        /// <summary>
        /// Clearing first keeps the number of definitions equal to Columns; every column starts at
        /// a fixed width of 120 with a minimum of 15.
        /// </summary>
        private void GenerateColumnDefinitions()
        {
            var grid = AssociatedObject;
            if (grid == null)
                return;

            grid.ColumnDefinitions.Clear();
            GenerateRegularColumns(grid);
        }

        private void GenerateRegularColumns(Grid grid)
        {
            for (int i = 0; i < Columns; i++)
            {
                // the width of a column will be set to "Auto" in XAML at the stage of binding;
                // however, the implementation is bug-ridden, so we set to an arbitrary fixed value here
                grid.ColumnDefinitions.Add(new ColumnDefinition
                                            {
                                                MinWidth = Constants.MinColumnWidth,
                                                Width = new GridLength(Constants.DefaultColumnWidth)
                                            });
            }
        }
    }
}
