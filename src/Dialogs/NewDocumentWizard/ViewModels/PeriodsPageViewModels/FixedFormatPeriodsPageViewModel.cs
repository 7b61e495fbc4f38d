/*
 * Builds the periods page for fixed-format documents: the constructor resolves one report creation
 * date view model from the Unity container and makes it the only entry in the inherited Parts
 * list.
 */
using System.Collections.Generic;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Unity;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public class FixedFormatPeriodsPageViewModel : PeriodsPageViewModel
    {
        public FixedFormatPeriodsPageViewModel(IUnityContainer unityContainer)
        {
            Ensure.That(unityContainer, "unityContainer").IsNotNull();
            Parts = new List<ValidatableViewModel>
            {
                unityContainer.Resolve<FixedFormatReportCreationDateViewModel>(),
            };
        }
    }
}
