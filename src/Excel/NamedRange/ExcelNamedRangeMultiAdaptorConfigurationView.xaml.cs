/*
 * Code-behind for the named-range grid that hands the grid to its view model and adds a
 * find-and-replace context menu to name cells. Releasing the right button records the cell under
 * the pointer in _currentCell and makes it current and selected. The context-menu handler then
 * reads that cell's column and builds the menu only for the range name and prefix columns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Excel.NamedRange
{
    public partial class ExcelNamedRangeMultiAdaptorConfigurationView : UserControl
    {
        /// <summary>
        /// Cell found under the last right-click. It is null when that click was not on a cell,
        /// which stops the menu from being built.
        /// </summary>
        private Telerik.Windows.Controls.GridView.GridViewCell _currentCell;

        public ExcelNamedRangeMultiAdaptorConfigurationView()
        {
            InitializeComponent();
        }

        private void Multi_ExcelNamedRangeDataAdaptor_UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = this.DataContext as ExcelNamedRangeMultiAdaptorConfigurationViewModel;

            if (viewModel != null)
            {
                // Runs on every DataContext change, so a replacement view model also receives the
                // grid reference.
                viewModel.Grid = Multi_ExcelNamedRangeDataAdaptor_RadGridView;
            }
        }

        private void Multi_ExcelNamedRangeDataAdaptor_RadGridView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // With no selection or no recorded cell, no menu is built, and the cell keeps whatever
            // ContextMenu it already had.
            if (Multi_ExcelNamedRangeDataAdaptor_RadGridView.SelectedItems.Count > 0 && _currentCell != null)
            {
                var context = this.DataContext as ExcelNamedRangeMultiAdaptorConfigurationViewModel;
                var imageConverter = new ImageConverter();
                var image = (System.Windows.Controls.Image)imageConverter.ConvertFromString("pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/Find.png");

                if (context != null)
                {
                    // UniqueName identifies the column. The same string becomes the command
                    // parameter, which tells the view model's command whether the prefix or the
                    // name column was clicked.
                    var caption = _currentCell.Column.UniqueName;
                    if (caption == "RangeNamePrefix" || caption == "RangeName")
                    {
                        // The menu is attached to the grid's CurrentCell, which the right-click
                        // handler has just made the recorded cell.
                        Multi_ExcelNamedRangeDataAdaptor_RadGridView.CurrentCell.ContextMenu = new ContextMenu()
                        {
                            Items =
                            {
                                new MenuItem
                                {
                                    Header = Excel.Properties.Resources.FindAndReplaceContextMenuHeader,
                                    Icon = image,
                                    Command = context.FindAndReplaceCommand,
                                    CommandParameter = caption
                                }
                            }
                        };
                    }
                }
            }
        }

        private void Multi_ExcelNamedRangeDataAdaptor_RadGridView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Get the current cell
            var source = e.OriginalSource as FrameworkElement;

            if (source != null)
            {
                // Walks up from the clicked element to the enclosing grid cell. A click outside
                // any cell gives null, and that null stays stored.
                _currentCell = source.ParentOfType<Telerik.Windows.Controls.GridView.GridViewCell>();

                if (_currentCell == null)
                {
                    return;
                }

                // For context menu in grid cells to show 
                // some items must be selected and current
                _currentCell.IsCurrent = true;
                _currentCell.IsSelected = true;
            }
            else
            {
                _currentCell = null;
            }
        }
    }
}
