/*
 * Code-behind for a user control that cancels any pending grid edit in its view model when the
 * user presses the adaptor combo box, the test or manage-connections buttons, or a toggle button.
 * The handlers use the tunnelling Preview mouse-down, so the cancel runs ahead of the control's
 * own click handling. If the DataContext is not a DataAdaptorViewModel, nothing happens.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalveRia.DataAdaptorConfiguration
{
    public partial class DataAdaptorView : UserControl
    {
        public DataAdaptorView()
        {
            InitializeComponent();
        }

        private void CancelGridEdits()
        {
            (DataContext as DataAdaptorViewModel)?.CancelGridEdit();
        }

        private void DataAdaptorView_DataAdaptors_RadCombobox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CancelGridEdits();
        }

        private void DataAdaptorView_TestAdaptorsButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CancelGridEdits();
        }

        private void DataAdaptorView_ManageConnectionsButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CancelGridEdits();
        }

        private void RadToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CancelGridEdits();
        }
    }
}
