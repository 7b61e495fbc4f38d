/*
 * Code-behind for a user control that hands its grid to the view model whenever the data context
 * becomes an ExcelAddressMultiAdaptorConfigurationViewModel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Excel.Address
{
    public partial class ExcelAddressMultiAdaptorConfigurationView : UserControl
    {
        public ExcelAddressMultiAdaptorConfigurationView()
        {
            this.InitializeComponent();
        }

        private void Multi_ExcelAddressDataAdaptor_UserControl_DataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            var dataContext = this.DataContext as ExcelAddressMultiAdaptorConfigurationViewModel;

            // A null context or a context of any other type leaves the grid unassigned.
            if (dataContext != null)
            {
                dataContext.Grid = this.Multi_ExcelAddressDataAdaptor_RadGridView;
            }
        }
    }
}
