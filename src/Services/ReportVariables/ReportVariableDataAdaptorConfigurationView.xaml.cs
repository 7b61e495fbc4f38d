/*
 * Code-behind for a user control that, once loaded, asks a bound report-variable adaptor view
 * model to fill its variable list and default selection.
 */
using System.Windows;
using System.Windows.Controls;

namespace Services.ReportVariables
{
	public partial class ReportVariableDataAdaptorConfigurationView : UserControl
	{
		public ReportVariableDataAdaptorConfigurationView()
		{
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
		    if (this.DataContext is ReportVariableDataAdaptorConfigurationViewModel vm)
		    {
			    vm.Initialise();
		    }
		}
	}
}
