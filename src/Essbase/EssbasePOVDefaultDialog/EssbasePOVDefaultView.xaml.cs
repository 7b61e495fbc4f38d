/*
 * Code-behind for the POV defaults view; it only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Essbase.EssbasePOVDefaultDialog
{
    public partial class EssbasePOVDefaultView : UserControl
    {
        public EssbasePOVDefaultView()
        {
            InitializeComponent();
        }
    }
}
