/*
 * Builds the periods page for free-format documents from two container-resolved parts, a report
 * creation date view model followed by the report periods view model, stored in that order in the
 * inherited Parts list.
 */
using System.Collections.Generic;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Unity;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public class FreeFormatPeriodsPageViewModel : PeriodsPageViewModel
    {
        public FreeFormatPeriodsPageViewModel(IUnityContainer unityContainer)
        {
            Ensure.That(unityContainer, "unityContainer").IsNotNull();
            Parts = new List<ValidatableViewModel>
            {
                 unityContainer.Resolve<FreeFormatReportCreationDateViewModel>(),
                 unityContainer.Resolve<ReportPeriodsViewModel>()
            };
        }
    }
}
