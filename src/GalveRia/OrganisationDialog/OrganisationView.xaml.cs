namespace GalveRia.OrganisationDialog
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for OrganisationView.xaml
    /// </summary>
    public partial class OrganisationView : UserControl
    {
        public OrganisationView()
        {
            this.InitializeComponent();
        }

        // Attach this handler to the right button
        // So that when the user clicks on it the name gets
        // put on edit mode AND the focus jumps to the name textbox.
        private void MoveFocusOnClickEdit(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OrganisationViewModel).EditCommand.Execute(null);
            // Focus moves after the command runs, so the textbox is already in edit state when it
            // gets focus. SelectAll lets typing replace the existing name.
            Keyboard.Focus(this.OrganisationView_NameTextBox);
            this.OrganisationView_NameTextBox.SelectAll();
        }

        private void MoveFocusOnClickAdd(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OrganisationViewModel).AddCommand.Execute(null);
            // The add-name box gets focus after the add command has opened the form.
            Keyboard.Focus(this.OrganisationView_AddNameTextBox);
        }

        // Attach this handler to the List box
        // So that when the user double clicks on an item the name gets
        // put on edit mode AND the focus jumps to the name textbox
        private void RadListBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OrganisationViewModel).EditCommand.Execute(null);
            // Same sequence as the edit button, so a double click behaves like clicking Edit.
            Keyboard.Focus(this.OrganisationView_NameTextBox);
            this.OrganisationView_NameTextBox.SelectAll();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext type is ignored.
            var viewModel = this.DataContext as OrganisationViewModel;

            if (viewModel != null)
            {
                // The view model is given the left reporting-type list boxes each time a view
                // model is assigned as DataContext.
                viewModel.LeftReportingTypesAddRadListBox = this.AddReportingTypesLeftListBox;
                viewModel.LeftReportingTypesEditRadListBox = this.EditReportingTypesLeftListBox;
            }
        }
    }
}
