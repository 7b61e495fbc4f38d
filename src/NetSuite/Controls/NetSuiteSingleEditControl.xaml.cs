using System.Windows;
using System.Windows.Controls;

namespace NetSuite.Controls
{
	/// <summary>
	/// Interaction logic for NetSuiteSingleEditControl.xaml
	/// </summary>
	public partial class NetSuiteSingleEditControl
	{
		/// <summary>
		/// Holds the connection picker and one member selector each for account, entity, class,
		/// department and location.
		/// </summary>
		public NetSuiteSingleEditControl()
		{
			InitializeComponent();
		}
	}
}
