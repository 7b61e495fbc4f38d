/*
 * Prism pub/sub event carrying a string used to initialise the template name.
 */
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class TemplateNameInitializationEvent : PubSubEvent<string>
    {
    }
}
