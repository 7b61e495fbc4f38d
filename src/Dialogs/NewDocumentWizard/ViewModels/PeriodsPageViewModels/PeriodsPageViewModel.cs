/*
 * Base of both periods pages, giving each the localized periods page header.
 */
using Dialogs.NewDocumentWizard.Properties;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public abstract class PeriodsPageViewModel : WizardPageBaseViewModel
    {
        public override string Header => Resources.PeriodsPageName;
    }
}
