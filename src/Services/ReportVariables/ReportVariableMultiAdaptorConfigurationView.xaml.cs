/*
 * Code-behind for a WPF user control: when its data context becomes a
 * ReportVariableMultiAdaptorConfigurationViewModel, the control hands its grid element to that
 * view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Services.ReportVariables
{
    /// <summary>
    /// Interaction logic for ReportVariableMultiAdaptorConfigurationView.xaml
    /// </summary>
    public partial class ReportVariableMultiAdaptorConfigurationView : UserControl
    {
        public ReportVariableMultiAdaptorConfigurationView()
        {
            // Must run first, since it creates the grid element the handler later passes on.
            this.InitializeComponent();
        }

        void ReportVariableMultiAdaptorConfigurationView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = DataContext as ReportVariableMultiAdaptorConfigurationViewModel;

            // A null or different data context is ignored, leaving any earlier Grid assignment in
            // place.
            if (viewModel == null)
            {
                return;
            }

            viewModel.Grid = ReportVariableMultiAdaptorConfigurationView_RadGridView;
        }
    }
}
