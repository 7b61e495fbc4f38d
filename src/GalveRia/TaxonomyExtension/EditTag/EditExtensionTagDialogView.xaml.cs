/*
 * Code-behind for the edit-tag dialog; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalveRia.TaxonomyExtension.EditTag
{
    internal sealed partial class EditExtensionTagDialogView : UserControl
    {
        public EditExtensionTagDialogView()
        {
            InitializeComponent();
        }
    }
}
