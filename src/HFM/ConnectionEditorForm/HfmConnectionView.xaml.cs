/*
 * Code-behind for the connection editor view; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace HFM.ConnectionEditorForm
{
    public partial class HfmConnectionView : UserControl
    {
        public HfmConnectionView()
        {
            InitializeComponent();
        }
    }
}
