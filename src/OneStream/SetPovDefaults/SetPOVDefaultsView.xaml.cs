/*
 * Code-behind for the POV defaults view; it only loads the XAML markup.
 */
using System.Windows.Controls;

namespace OneStream.SetPovDefaults
{
    public partial class SetPOVDefaultsView : UserControl
    {
        public SetPOVDefaultsView()
        {
            InitializeComponent();
        }
    }
}
