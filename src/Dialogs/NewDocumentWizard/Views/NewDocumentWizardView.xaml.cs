using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views
{
    /// <summary>
    /// The new document wizard: the pages of a WizardBaseViewModel as tabs, with back, next, create and cancel.
    /// </summary>
    public partial class NewDocumentWizardView : UserControl
    {
        public NewDocumentWizardView()
        {
            InitializeComponent();
        }
    }
}
