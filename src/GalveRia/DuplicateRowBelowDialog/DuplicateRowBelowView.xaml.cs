/*
 * Code-behind for the dialog's content control; it only loads its XAML and has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalveRia.DuplicateRowBelowDialog
{
    /// <summary>
    /// Interaction logic for DuplicateRowBelowView.xaml
    /// </summary>
    public partial class DuplicateRowBelowView : UserControl
    {
        public DuplicateRowBelowView()
        {
            InitializeComponent();
        }

      }
}
