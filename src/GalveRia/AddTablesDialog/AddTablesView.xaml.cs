namespace GalveRia.AddTablesDialog
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AddTablesView.xaml
    /// </summary>
    public partial class AddTablesView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddTablesView"/> class.
        /// </summary>
        public AddTablesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the DataContextChanged event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = DataContext as AddTablesViewModel;
            if (viewModel == null)
            {
                return;
            }
            
            // The view model gets direct references to both list boxes so it can move tables
            // between them; any later DataContext of another type leaves the earlier view model
            // still holding them.
            viewModel.AvailableTablesListBox = availableTablesListBox;
            viewModel.SelectedTablesListBox = selectedTablesListBox;
        }
    }
}
