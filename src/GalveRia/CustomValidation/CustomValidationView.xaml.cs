/*
 * Code-behind for the rules grid. The constructor initializes the view model, sets it as
 * DataContext and subscribes to its ScrollToSelection event, whose handler scrolls the grid to the
 * selected row and focuses it. The view model is told the pane is loaded on the grid's first data
 * load, and again each time the grid becomes visible after that.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace GalveRia.CustomValidation
{
    public partial class CustomValidationView 
    {
        /// <summary>
        /// Set after the first DataLoaded; later loads are ignored, and visibility changes notify
        /// only once it is true.
        /// </summary>
        private bool _isDataLoaded;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CustomValidationView()
        {
            InitializeComponent();
        }

        public CustomValidationView(CustomValidationViewModel customValidationViewModel) : this()
        {
            // Initialize runs before the model becomes DataContext, so bindings see it already
            // initialized.
            customValidationViewModel.Initialize();
            DataContext = customValidationViewModel;
            customValidationViewModel.ScrollToSelection += vm_ScrollToSelection;
        }

        private void vm_ScrollToSelection(object sender, EventArgs e)
        {
            var customValidationViewModel = DataContext as CustomValidationViewModel;
            // Does nothing unless the DataContext is the view model and IsSingleSelection returns
            // true.
            if (customValidationViewModel == null || !customValidationViewModel.IsSingleSelection())
            {
                return;
            }
            int rowIndex;
            if (RulesGridView.SelectedItem == null)
            {
                // With no grid selection, the grid first scrolls to the last row, then takes the
                // row index of the view model's SelectedRow within CustomValidationRows.
                RulesGridView.ScrollIndexIntoView(customValidationViewModel.CustomValidationRows.Count - 1);
                rowIndex = customValidationViewModel.CustomValidationRows.IndexOf(customValidationViewModel.SelectedRow);
            }

            else
            {
                rowIndex = RulesGridView.Items.IndexOf(RulesGridView.SelectedItem);
            }
            RulesGridView.ScrollIndexIntoView(rowIndex);
            RulesGridView.BringIndexIntoView(rowIndex);
            Keyboard.Focus(RulesGridView);
        }

        private void RulesGridView_DataLoaded(object sender, EventArgs __)
        {
            if (_isDataLoaded)
            {
                return;
            }

            if (DataContext is CustomValidationViewModel customValidationViewModel)
            {
                customValidationViewModel.RaiseCustomValidationsPaneIsLoaded();
            }

            _isDataLoaded = true;
        }

        private void RulesGridView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue arrives boxed and is converted to a bool; the view model is notified only
            // when the grid becomes visible after its first data load.
            if (Convert.ToBoolean(e.NewValue) && _isDataLoaded is true &&
                DataContext is CustomValidationViewModel customValidationViewModel)
            {
                customValidationViewModel.RaiseCustomValidationsPaneIsLoaded();
            }
        }
    }
}
