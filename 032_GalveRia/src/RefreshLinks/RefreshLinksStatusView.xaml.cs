using System.Windows;
using System.Windows.Controls;
using GalveRia.Services.Presentation;
using Telerik.Windows.Controls;

namespace GalveRia.RefreshLinks
{
	/// <summary>
	/// Interaction logic for RefreshLinksStatusView.xaml
	/// </summary>
	public partial class RefreshLinksStatusView : UserControl
	{
		public RefreshLinksStatusView()
		{
			// Named elements from the XAML stay null until this call loads the markup.
			InitializeComponent();
		}
	}
}
