/*
 * Code-behind for the copy-from-segment dialog view that only loads its XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace GalveRia.CopyFromSegmentDialog
{
    /// <summary>
    /// Interaction logic for CopyFromSegmentDialogView.xaml
    /// </summary>
    internal sealed partial class CopyFromSegmentDialogView : UserControl
    {
        public CopyFromSegmentDialogView()
        {
            InitializeComponent();
        }
    }
}
