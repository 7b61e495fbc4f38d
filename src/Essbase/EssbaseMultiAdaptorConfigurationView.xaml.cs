/*
 * Code-behind for the multi-adaptor configuration view. It passes grid selection changes to its
 * view model and gives the view model a reference to this view whenever the DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Essbase
{
	public partial class EssbaseMultiAdaptorConfigurationView : UserControl
	{
		public EssbaseMultiAdaptorConfigurationView()
		{
			InitializeComponent();
		}

		private void EssbaseMultiAdaptorGridView_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            EssbaseMultiAdaptorConfigurationViewModel vm = DataContext as EssbaseMultiAdaptorConfigurationViewModel;
            if (vm != null)
            {
                vm.RaiseSelectionChanged(sender as RadGridView);
            }
        }

        private void Multi_EssbaseDataAdaptor_UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Keeps the view model's View set to this control. Other DataContext types are
            // ignored.
            EssbaseMultiAdaptorConfigurationViewModel vm = DataContext as EssbaseMultiAdaptorConfigurationViewModel;
            if (vm != null)
            {
                vm.View = this;
            }
        }
    }
}
