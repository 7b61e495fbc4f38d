/*
 * Free-format report wizard that, once the base wizard has built its page list, broadcasts the
 * template name the new report starts from.
 */
using Dialogs.NewDocumentWizard.Events;
using Unity;
using Prism.Events;
using Services.Application.Contracts;

namespace Dialogs.NewDocumentWizard.ViewModels
{
    public class FreeFormatNewReportWizardViewModel : WizardBaseViewModel
    {
        public FreeFormatNewReportWizardViewModel(
            IUnityContainer unityContainer,
            IEventAggregator eventAggregator,
            IBusyService busyService,
            string fromTemplateTemplateName) : base(unityContainer, eventAggregator, busyService)
        {
            // This runs after the base constructor, so the page list already exists when the name
            // is sent; the name goes out as given, including null.
            eventAggregator.GetEvent<TemplateNameInitializationEvent>().Publish(fromTemplateTemplateName);
        }
    }
}
