/*
 * Code-behind for the entity list and its add and edit panels. Each handler reads the
 * EntityContextViewModel from DataContext and runs the matching command. It then moves keyboard
 * focus to the name text box of the panel that command opened.
 */
using Common.Helpers;
using System.Windows;
using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace GalveRia.EntityContext
{
    public partial class EntityContextView : UserControl
    {
        public EntityContextView()
        {
            InitializeComponent();
            // Passes the Office2016 theme name to ThemeHelper for this control.
            ThemeHelper.SetThemeForMsControls(this, "Telerik.Windows.Controls.Office2016Theme");
        }

        void Button_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            var viewModel = DataContext as EntityContextViewModel;

            // Escape cancels the edit when in edit mode; in any other mode it runs the add-cancel
            // command.
            if (e.Key == System.Windows.Input.Key.Escape) {
                if (viewModel.InEditMode) {
                    viewModel.CancelEditCommand.Execute(null);
                } else {
                    viewModel.CancelAddCommand.Execute(null);
                }
            }
        }

        public void MoveFocusOnClickAdd(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as EntityContextViewModel;

            // Focus moves only if the add actually ran, so a disabled command leaves focus where
            // it was.
            if (viewModel.AddCommand.CanExecute(null)) {
                viewModel.AddCommand.Execute(null);
                System.Windows.Input.Keyboard.Focus(EntityContextView_AddDetails_EntityName_TextBox);
            }
        }

        void MoveFocusOnClickEdit(object sender, RoutedEventArgs e) {
            var viewModel = DataContext as EntityContextViewModel;

            if (viewModel.EditCommand.CanExecute(null))
            {
                viewModel.EditCommand.Execute(null);
                System.Windows.Input.Keyboard.Focus(EntityContextView_EditDetails_EntityNameTextBox);
                // Selecting the whole name lets typing replace it rather than append to it.
                EntityContextView_EditDetails_EntityNameTextBox.SelectAll();
            }
        }

        /// <summary>
        /// A double-click on the grid takes the same path as the edit button: the same CanExecute
        /// check, then focus and select-all on the name box.
        /// </summary>
        private void RadGridView_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            var viewModel = DataContext as EntityContextViewModel;

            if (viewModel.EditCommand.CanExecute(null))
            {
                viewModel.EditCommand.Execute(null);
                System.Windows.Input.Keyboard.Focus(EntityContextView_EditDetails_EntityNameTextBox);
                EntityContextView_EditDetails_EntityNameTextBox.SelectAll();
            }
        }
    }
}
