using System.Windows.Controls;

namespace NetSuite.ConnectionEditorForm
{
	/// <summary>
	/// Interaction logic for NetSuiteConnectionView.xaml
	/// </summary>
	public partial class NetSuiteConnectionView : UserControl
	{
		public NetSuiteConnectionView()
		{
			// Layout and bindings are defined in the XAML.
			InitializeComponent();
		}
	}
}
