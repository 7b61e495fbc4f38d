/*
 * Fixed-format report wizard that adds nothing of its own: page resolution, navigation,
 * confirmation and busy state all come from the WizardBaseViewModel constructor it forwards to.
 */
using Common.Extensions;
using Unity;
using Prism.Events;
using Services.Application.Contracts;

namespace Dialogs.NewDocumentWizard.ViewModels
{
    public class FixedFormatNewReportWizardViewModel : WizardBaseViewModel
    {
        public FixedFormatNewReportWizardViewModel(
            IUnityContainer unityContainer,
            IEventAggregator eventAggregator,
            IBusyService busyService) : base(unityContainer, eventAggregator, busyService)
        {
        }
    }
}
