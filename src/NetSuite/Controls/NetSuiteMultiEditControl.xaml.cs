/*
 * Code-behind for the multi-edit grid. When the DataContext is a
 * NetSuiteMultiAdaptorConfigurationViewModel, the control gives that view model a reference to
 * itself and forwards grid selection changes to it along with the grid.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace NetSuite.Controls
{
	/// <summary>
	/// Interaction logic for NetSuiteMultiEditControl.xaml
	/// </summary>

	public partial class NetSuiteMultiEditControl : UserControl
	{

		public NetSuiteMultiEditControl()
		{
			this.InitializeComponent();
		}

		private void NetSuiteMultiAdaptorGridView_SelectionChanged(object sender, SelectionChangeEventArgs e)
		{
			if (DataContext is NetSuiteMultiAdaptorConfigurationViewModel ncVM)
				ncVM.RaiseSelectionChanged(sender as RadGridView);
		}

		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (DataContext is NetSuiteMultiAdaptorConfigurationViewModel ncVM)
				ncVM.View = this;
		}
	}
}
