/*
 * Code-behind for the Excel connection editor that forwards mouse gestures to the view model's add
 * and edit commands. Each handler reads the DataContext as the editor view model. It does nothing
 * when that view model is missing or the command cannot run, and otherwise executes the command
 * and moves keyboard focus to the matching name box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Excel
{
    /// <summary>
    /// Interaction logic for ExcelConnectionEditorView.xaml
    /// </summary>
    public partial class ExcelConnectionEditorView : UserControl
    {
        public ExcelConnectionEditorView()
        {
            InitializeComponent();
        }

        private void DataConnectionManagerView_Excel_Connections_RadGridView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as ExcelConnectionEditorViewModel;

            if (viewModel == null || !viewModel.EditCommand.CanExecute(null))
            {
                return;
            }

            viewModel.EditCommand.Execute(null);
            Keyboard.Focus(DataConnectionManagerView_Excel_EditConnectionDetails_Groupbox_Grid_Name_TextBox);
            // Selecting all the text lets typing replace the existing name right after the edit
            // begins.
            DataConnectionManagerView_Excel_EditConnectionDetails_Groupbox_Grid_Name_TextBox.SelectAll();
        }

        /// <summary>
        /// Runs the same steps as the double-click handler but on button release; both CanExecute
        /// and Execute receive a null parameter.
        /// </summary>
        private void DataConnectionManagerView_Excel_EditButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as ExcelConnectionEditorViewModel;

            if (viewModel == null || !viewModel.EditCommand.CanExecute(null))
            {
                return;
            }

            viewModel.EditCommand.Execute(null);
            Keyboard.Focus(DataConnectionManagerView_Excel_EditConnectionDetails_Groupbox_Grid_Name_TextBox);
            DataConnectionManagerView_Excel_EditConnectionDetails_Groupbox_Grid_Name_TextBox.SelectAll();
        }

        private void DataConnectionManagerView_Excel_AddButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as ExcelConnectionEditorViewModel;

            if (viewModel == null || !viewModel.AddCommand.CanExecute(null))
            {
                return;
            }

            viewModel.AddCommand.Execute(null);
            // Unlike the edit paths, the add name box is only focused, and its text is not
            // selected.
            Keyboard.Focus(DataConnectionManagerView_Excel_AddConnectionDetails_Groupbox_Grid_Name_TextBox);
        }
    }
}
