/*
 * Code-behind for the mapping pane that connects its Telerik grids to the view models. The table
 * view model supplies new rows and the grid's columns. The selected cell's column is copied into
 * the pane view model's SelectedTable. Deletions are confirmed through the message service
 * resolved from the Unity container, first-column cells are validated, and grid edits are
 * cancelled when the pane view model raises CancelGridViewEdit. DataContext changes are the hooks:
 * the pane's change subscribes to that event, and each grid's change rebuilds its columns.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using CommonServiceLocator;
using Unity;

using Data;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace GalveRia.MappingPane
{
    /// <summary>
    ///   Interaction logic for MappingPaneView.xaml
    /// </summary>
    public partial class MappingPaneView : UserControl
    {
        #region Fields

        private IUnityContainer _container;
        private IMessageService _messageService;

        #endregion

        #region Constructors and Destructors

        public MappingPaneView()
        {
            InitializeComponent();
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _messageService = _container.Resolve<IMessageService>();
        }

        #endregion

        #region Private Methods

        private void radDataGrid_AddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
        {
            var radgridview = sender as RadGridView;
            if (radgridview != null)
            {
                var mappingTableVm = radgridview.DataContext as MappingTableViewModel;
                if (mappingTableVm != null)
                {
                    // The new row comes from the table view model rather than being constructed by
                    // the grid itself.
                    e.NewObject = mappingTableVm.GetNewRow();
                }
            }
        }

        private void radDataGrid_SelectedCellsChanged(object sender, GridViewSelectedCellsChangedEventArgs e)
        {
            var mappingPaneVm = DataContext as MappingPaneViewModel;

            if (mappingPaneVm != null)
            {
                // DefaultIfEmpty(null).First() yields null when no cell was added, such as when
                // the selection is only cleared. In that case the stored column id and name stay
                // as they were.
                var firstCellModel =
                    e.AddedCells.DefaultIfEmpty(null).First();

                if (firstCellModel != null)
                {
                    mappingPaneVm.SelectedTable.SelectedColumnId =
                        firstCellModel.Column.UniqueName;
                    mappingPaneVm.SelectedTable.SelectedColumnName =
                        firstCellModel.Column.Header.ToString();
                }
            }
        }

        private void RadGridView_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            // The delete goes ahead only when the answer to the warning is OK; any other answer
            // sets Cancel.
            e.Cancel = _messageService.ShowWarningQuestion(Properties.Resources.MappingPaneDeletePromptMessage, false) !=
                       MessageBoxResult.OK;
        }

        private void Gridview_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            var gridView = sender as RadGridView;
            var vm = gridView.DataContext as MappingTableViewModel;

            // Only the first grid column is checked. A null or empty value, or one the table view
            // model reports as already present in the current column, marks the cell invalid with
            // the same message.
            if (e.Cell.Column == gridView.Columns[0])
            {
                var valid = true;

                if (string.IsNullOrEmpty(e.NewValue?.ToString()))
                    valid = false;

                    else
                    valid = !vm.CheckValueAlreadyExistsInTheCurrentColumn(e.NewValue.ToString());

                if (!valid)
                {
                    e.IsValid = false;
                    e.ErrorMessage = Properties.Resources.MappingPaneViewCellinValidMessage;
                    e.Cell.HasValidationErrors = true;
                }
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = DataContext as MappingPaneViewModel;
            if (vm != null)
            {
                vm.CancelGridViewEdit += vm_CancelGridViewEdit;
            }
        }

        /// <summary>
        /// The grid shows the columns its table view model builds.
        /// </summary>
        private void MappingGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var radGrid = (RadGridView)sender;
            // Clearing first keeps columns from a previously shown table out of the grid. A
            // DataContext that is not a table view model leaves the grid with no columns.
            radGrid.Columns.Clear();
            if (radGrid.DataContext is IMappingTableViewModel table)
            {
                foreach (var column in table.Columns)
                {
                    radGrid.Columns.Add(column);
                }
            }
        }

        private void vm_CancelGridViewEdit(object sender, System.EventArgs e)
        {
            // Cancels the edit on the RadGridView found beneath this control; if none is found,
            // nothing happens.
            var radGrid = this.FindChildByType<RadGridView>();
            if (radGrid != null)
            {
                radGrid.CancelEdit();
            }
        }

        #endregion
    }
}
