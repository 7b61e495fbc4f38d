/*
 * Code-behind for the dialog's WPF user control; the constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace GalveRia.EnterExportedFileNameParamsDialog {
    /// <summary>
    /// Interaction logic for EnterExportedFileNameParamsDialogView.xaml
    /// </summary>
    internal partial class EnterExportedFileNameParamsDialogView : UserControl {
        public EnterExportedFileNameParamsDialogView() {
            InitializeComponent();
        }
    }
}
