using System.Windows.Controls;

namespace GalveRia.ValidateDocumentDialog
{
    internal sealed partial class ValidateDocumentDialogView : UserControl
    {
        /// <summary>
        /// The authority, envelope, reporting date and export options; its data context is the dialog's view model.
        /// </summary>
        public ValidateDocumentDialogView()
        {
            InitializeComponent();
        }
    }
}
