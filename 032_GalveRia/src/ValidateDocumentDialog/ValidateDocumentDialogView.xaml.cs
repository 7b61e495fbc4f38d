using System.Windows.Controls;

namespace GalveRia.ValidateDocumentDialog
{
    internal sealed partial class ValidateDocumentDialogView : UserControl
    {
        /// <summary>
        /// Holds only the reporting date picker; its data context is the dialog's view model.
        /// </summary>
        public ValidateDocumentDialogView()
        {
            InitializeComponent();
        }
    }
}
