/*
 * Report date container for free-format reports. It uses day-level selection rather than month
 * mode and the free-format label and validator. It has no date adjustment override, so selected
 * dates go through the base behaviour unchanged.
 */
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using Dialogs.NewDocumentWizard.Properties;
using FluentValidation;
using Prism.Events;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public class FreeFormatReportDateViewModel : ReportDateViewModelBase
    {
        public FreeFormatReportDateViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        public override string ReportDateLabel => Resources.NewDocumentWizardViewReportDateFreeFormatLabelText;

        public override bool IsMonthDateSelectionMode => false;

        protected override IValidator GetValidator()
        {
            return new FreeFormatReportDateViewModelValidator();
        }
    }
}
