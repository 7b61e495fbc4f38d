/*
 * Code-behind for the connection editor view; the constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Essbase
{
    /// <summary>
    /// Interaction logic for EssbaseConnectionEditorView.xaml
    /// </summary>
    public partial class EssbaseConnectionEditorView : UserControl
    {
        public EssbaseConnectionEditorView()
        {
            this.InitializeComponent();
        }
    }
}
