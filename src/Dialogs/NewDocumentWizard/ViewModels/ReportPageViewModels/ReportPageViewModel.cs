/*
 * Abstract base for report wizard pages that gives each page the report page header from
 * resources.
 */
using Dialogs.NewDocumentWizard.Properties;
using EnsureThat;
namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public abstract class ReportPageViewModel : WizardPageBaseViewModel
    {
        public override string Header => Resources.ReportPageName;
    }
}
