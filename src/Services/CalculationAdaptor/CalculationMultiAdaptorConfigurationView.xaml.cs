namespace Services.CalculationAdaptor
{
    using System.Windows;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// Interaction logic for <see cref="CalculationMultiAdaptorConfigurationView" />.
    /// </summary>
    public partial class CalculationMultiAdaptorConfigurationView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationMultiAdaptorConfigurationView" /> class.
        /// </summary>
        public CalculationMultiAdaptorConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires an event to commit expression values behind expression cells to calculation information rows that are bound to
        /// the data context of expressions in the grid view.
        /// </summary>
        /// <param name="sender">Sends the underlying grid view.</param>
        /// <param name="e">Send the event arguments of the event.</param>
        private void Multi_CalculationDataAdaptor_RadGridView_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // Only committed edits in the expression column are forwarded. Cancelled edits and
            // edits in other columns are ignored.
            if (e.Cell.Column.Name == ExpressionColumn.Name && e.EditAction == GridViewEditAction.Commit)
            {
                var rowViewModel = e.Cell.DataContext as CalculationMultiAdaptorRowViewModel;
                // Rows of any other data context type are skipped without error.
                rowViewModel?.CommitExpressionValue();
            }
        }

        /// <summary>
        /// Passes the grid view of the user control to the view model of the calculation information of the multi data adaptor.
        /// </summary>
        /// <param name="sender">Sends the user control which is assigned to a <see cref="CalculationMultiAdaptorConfigurationViewModel"/>.</param>
        /// <param name="e">Send the event arguments of the event.</param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = this.DataContext as CalculationMultiAdaptorConfigurationViewModel;
            if (viewModel != null)
            {
                // The view model needs direct access to the grid. The grid is handed over again
                // each time the data context changes to this view model type.
                viewModel.Grid = Multi_CalculationDataAdaptor_RadGridView;
            }
        }
    }
}
