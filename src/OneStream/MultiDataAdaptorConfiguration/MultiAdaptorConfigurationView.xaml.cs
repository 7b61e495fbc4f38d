/*
 * Code-behind for the multi-adaptor view that forwards grid selection changes to its view model.
 * Whenever the data context becomes that view model, the view model is given a reference to this
 * view.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace OneStream.MultiDataAdaptorConfiguration
{
    public partial class MultiAdaptorConfigurationView
    {
        public MultiAdaptorConfigurationView()
        {
            InitializeComponent();
        }

        private void OnGridViewSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            (DataContext as MultiAdaptorConfigurationViewModel)?.RaiseSelectionChanged(sender as RadGridView);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is MultiAdaptorConfigurationViewModel viewModel)
            {
                viewModel.View = this;
            }
        }
    }
}
