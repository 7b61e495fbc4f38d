/*
 * Code-behind that turns keyboard and mouse input into commands on the MaintainEntitiesViewModel
 * taken from DataContext. Escape cancels the current edit, or otherwise the add; a grid
 * double-click or an edit click starts editing and focuses the edit code box with its text
 * selected, and an add click starts adding and focuses the add code box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalveRia.UIControls;
using Telerik.Windows.Controls;

namespace GalveRia.MaintainEntitiesDialog
{
    /// <summary>
    /// Interaction logic for MaintainEntitiesView.xaml
    /// </summary>
    public partial class MaintainEntitiesView : UserControl
    {
        public MaintainEntitiesView()
        {
            InitializeComponent();
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var viewmodel = DataContext as MaintainEntitiesViewModel;
            if (e.Key == Key.Escape)
            {
                if (viewmodel.InEditMode)
                {
                    viewmodel.EditCancelCommand.Execute(null);
                }
                else
                {
                    // Any Escape outside edit mode runs the add-cancel command, whether or not an
                    // add is in progress.
                    viewmodel.AddCancelCommand.Execute(null);
                }
            }
        }

        private void MaintainEntitiesView_RadGridView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (DataContext as MaintainEntitiesViewModel).EditCommand.Execute(null);

            // Focus moves only after the command has run, and selecting all lets typing replace
            // the current code.
            Keyboard.Focus(EditCodeTextBox);
            EditCodeTextBox.SelectAll();
        }

        private void MoveFocusOnClickEdit(object sender, MouseButtonEventArgs e)
        {
            (DataContext as MaintainEntitiesViewModel).EditCommand.Execute(null);
            Keyboard.Focus(EditCodeTextBox);
            EditCodeTextBox.SelectAll();
        }

        private void MoveFocusOnClickAdd(object sender, MouseButtonEventArgs e)
        {
            (DataContext as MaintainEntitiesViewModel).AddCommand.Execute(null);
            Keyboard.Focus(AddCodeTextBox);
        }
    }
}
