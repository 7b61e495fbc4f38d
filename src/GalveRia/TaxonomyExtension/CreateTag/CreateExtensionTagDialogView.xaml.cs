/*
 * Code-behind for the create-extension-tag dialog view; it only loads the XAML-defined component.
 */
namespace GalveRia.TaxonomyExtension.CreateTag
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CreateExtensionTagDialogView.xaml
    /// </summary>
    internal sealed partial class CreateExtensionTagDialogView : UserControl
    {
        public CreateExtensionTagDialogView()
        {
            InitializeComponent();
        }
    }
}
