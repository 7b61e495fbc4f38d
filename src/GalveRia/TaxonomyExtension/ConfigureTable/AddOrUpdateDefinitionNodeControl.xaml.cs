/*
 * Code-behind for the add-or-update definition node control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace GalveRia.TaxonomyExtension.ConfigureTable
{
	internal sealed partial class AddOrUpdateDefinitionNodeControl : UserControl
	{
		public AddOrUpdateDefinitionNodeControl()
		{
			InitializeComponent();
		}
	}
}
