/*
 * Code-behind for the connection editor view; the constructor only loads the markup's components
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace HFM.HFM_11._1._2._3
{
    /// <summary>
    /// Interaction logic for hfm_11_1_2_3_connectioneditorview.xaml
    /// </summary>
    public partial class HFM_11_1_2_3_ConnectionEditorView : UserControl
    {
        public HFM_11_1_2_3_ConnectionEditorView()
        {
            InitializeComponent();
        }
    }
}
