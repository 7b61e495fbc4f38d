/*
 * Prism pub/sub event that publishes a bool flag about the wizard's initialization.
 */
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class WizardInitializedEvent : PubSubEvent<bool>
    {
    }
}
