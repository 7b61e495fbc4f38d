/*
 * A user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Essbase.EssbaseLogInDialog
{
    public partial class EssbaseLogInView : UserControl
    {
        public EssbaseLogInView()
        {
            InitializeComponent();
        }
    }
}
