/*
 * Code-behind for the tag properties user control; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalveRia.TaxonomyExtension.ChangeTagProperties
{
    internal sealed partial class ChangeTagPropertiesView : UserControl
    {
        public ChangeTagPropertiesView()
        {
            InitializeComponent();
        }
    }
}
