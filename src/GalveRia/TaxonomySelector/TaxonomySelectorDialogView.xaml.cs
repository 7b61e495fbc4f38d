using System.Windows.Controls;

namespace GalveRia.TaxonomySelector
{
	/// <summary>
	/// Interaction logic for TaxonomySelectorDialogView.xaml
	/// </summary>
	internal sealed partial class TaxonomySelectorDialogView : UserControl
	{
		public TaxonomySelectorDialogView() => this.InitializeComponent();
	}
}
