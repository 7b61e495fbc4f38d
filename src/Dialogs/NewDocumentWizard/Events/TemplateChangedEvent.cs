/*
 * Prism pub/sub event that publishes an IRatDocument when the chosen template changes.
 */
using Data;
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class TemplateChangedEvent : PubSubEvent<IRatDocument>
    {
    }
}
