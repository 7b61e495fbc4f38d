/*
 * Code-behind for the footnote dialog view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace GalveRia.TagFootnote
{
    internal sealed partial class AddOrEditTagFootnoteDialogView : UserControl
    {
        public AddOrEditTagFootnoteDialogView()
        {
            InitializeComponent();
        }
    }
}
