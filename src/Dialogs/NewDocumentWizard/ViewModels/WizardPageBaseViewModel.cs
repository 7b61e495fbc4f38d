/*
 * Base for wizard pages. A page is a parts container, and it allows moving on only while it
 * reports no validation errors.
 */
namespace Dialogs.NewDocumentWizard.ViewModels
{
    public abstract class WizardPageBaseViewModel : PartsContainerViewModel, IWizardPage
    {
        public abstract string Header { get; }

        public bool CanGoToNextTab()
        {
            // HasErrors covers the page's own rules, including the ArePartsValid check that
            // PartsContainerViewModel re-validates whenever a part's errors change.
            return !HasErrors;
        }
    }
}
