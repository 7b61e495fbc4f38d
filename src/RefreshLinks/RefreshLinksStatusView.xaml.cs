/*
 * Code-behind for a WPF user control whose constructor only loads the layout declared in its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using Services.Presentation;
using Telerik.Windows.Controls;

namespace RefreshLinks
{
	/// <summary>
	/// Interaction logic for RefreshLinksStatusView.xaml
	/// </summary>
	public partial class RefreshLinksStatusView : UserControl
	{
		public RefreshLinksStatusView()
		{
			// Builds the child controls from the markup; without this call the view shows nothing.
			InitializeComponent();
		}
	}
}
