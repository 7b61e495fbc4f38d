/*
 * Code-behind for the add-or-update definition node dialog view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace GalveRia.TaxonomyExtension.ConfigureTable
{
    internal sealed partial class AddOrUpdateDefinitionNodeView : UserControl
    {
        public AddOrUpdateDefinitionNodeView()
        {
            InitializeComponent();
        }
    }
}
