/*
 * Code-behind for the update import template view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace GalveRia.UpdateImportTemplateDialog
{
	public partial class UpdateImportTemplateView : UserControl
	{
		public UpdateImportTemplateView()
		{
			this.InitializeComponent();
		}
	}
}
