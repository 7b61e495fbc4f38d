/*
 * Prism pub/sub event publishing a bool for whether the document comes from a template.
 */
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class IsFromTemplateChangedEvent : PubSubEvent<bool>
    {
    }
}
