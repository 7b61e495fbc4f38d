/*
 * Report page for free-format documents. Its parts are report name, report types and the XBRL
 * default authority, each resolved from the Unity container at construction, in that order.
 */
using System.Collections.Generic;
using Common.ViewModelInfrastructure;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using Unity;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    internal sealed class FreeFormatReportPageViewModel : ReportPageViewModel
    {
        public FreeFormatReportPageViewModel(IUnityContainer unityContainer)
        {
            Ensure.That(unityContainer).IsNotNull();

            Parts = new List<ValidatableViewModel>
            {
                unityContainer.Resolve<ReportNameViewModel>(),
                unityContainer.Resolve<ReportTypesViewModel>(),
                unityContainer.Resolve<XbrlDefaultAuthorityViewModel>()
            };
        }
    }
}
