/*
 * Code-behind for a view whose RadGridView offers a find-and-replace context menu on certain
 * columns. A right-button release records the clicked grid cell in a field. The context-menu
 * handler then reads that field to decide whether to attach a menu. The menu's command comes from
 * the view model, which also receives the grid whenever the data context changes to that view
 * model type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Excel.Lookup
{
    public partial class ExcelLookupMultiAdaptorConfigurationView
    {
        /// <summary>
        /// Shared between the two grid handlers; set to null when the click did not land inside a
        /// grid cell.
        /// </summary>
        private GridViewCell _currentCell;

        public ExcelLookupMultiAdaptorConfigurationView()
        {
            InitializeComponent();
        }

        private void Multi_ExcelLookUpDataAdaptor_UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = DataContext as ExcelLookupMultiAdaptorConfigurationViewModel;

            // When the data context is any other type, the view model is not handed the grid.
            if (viewModel != null)
            {
                viewModel.Grid = Multi_ExcelLookUpDataAdaptor_RadGridView;
            }
        }

        private void Multi_ExcelLookUpDataAdaptor_RadGridView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A menu is attached only if a row is selected and a cell was recorded by the
            // preceding right-click.
            if (Multi_ExcelLookUpDataAdaptor_RadGridView.SelectedItems.Count > 0 && _currentCell != null)
            {
                var viewModel = DataContext as ExcelLookupMultiAdaptorConfigurationViewModel;
                var converter = new ImageConverter();
                var image = (Image)converter.ConvertFromString("pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/Find.png");

                if (viewModel != null)
                {
                    var columnName = _currentCell.Column.UniqueName;

                    // Only these three columns get the menu, and the column name becomes the
                    // command parameter.
                    if (columnName == "SheetName" || columnName == "ColumnLookupText" || columnName == "RowLookupText")
                    {
                        Multi_ExcelLookUpDataAdaptor_RadGridView.CurrentCell.ContextMenu = new ContextMenu
                        {
                            Items =
                            {
                                new MenuItem
                                {
                                    Header = Properties.Resources.FindAndReplaceContextMenuHeader,
                                    Icon = image,
                                    Command = viewModel.FindAndReplaceCommand,
                                    CommandParameter = columnName
                                }
                            }
                        };
                    }
                }
            }
        }

        private void Multi_ExcelLookUpDataAdaptor_RadGridView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement uiElement)
            {
                _currentCell = uiElement.ParentOfType<GridViewCell>();

                if (_currentCell == null)
                {
                    return;
                }

                // Making the clicked cell current and selected means the grid's CurrentCell and
                // SelectedItems reflect the right-clicked cell when the menu opens.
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
