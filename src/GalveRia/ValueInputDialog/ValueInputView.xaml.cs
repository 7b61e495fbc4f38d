/*
 * Code-behind for the dialog's content control; it only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalveRia.ValueInputDialog
{
    /// <summary>
    /// Interaction logic for ValueInputView.xaml
    /// </summary>
    public partial class ValueInputView : UserControl
    {
        public ValueInputView()
        {
            InitializeComponent();
        }
    }
}
