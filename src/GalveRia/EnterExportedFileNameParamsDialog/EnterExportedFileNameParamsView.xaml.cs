/*
 * Code-behind for the user control that shows the parameter entry fields; its constructor only
 * loads the markup.
 */
using System.Windows.Controls;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    /// <summary>
    /// Interaction logic for EnterExportedFileNameParamsView.xaml
    /// </summary>
    internal partial class EnterExportedFileNameParamsView : UserControl
    {
        public EnterExportedFileNameParamsView()
        {
            InitializeComponent();
        }
    }
}
