/*
 * Report page for fixed-format documents. Its two parts, report name and reporting module, are
 * resolved from the Unity container in the constructor, in that order.
 */
using System.Collections.Generic;
using Common.ViewModelInfrastructure;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using Unity;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public class FixedFormatReportPageViewModel : ReportPageViewModel
    {
        public FixedFormatReportPageViewModel(IUnityContainer unityContainer)
        {
            Ensure.That(unityContainer).IsNotNull();

            Parts = new List<ValidatableViewModel>
            {
                unityContainer.Resolve<ReportNameViewModel>(),
                unityContainer.Resolve<ReportingModuleViewModel>()
            };
        }
    }
}
