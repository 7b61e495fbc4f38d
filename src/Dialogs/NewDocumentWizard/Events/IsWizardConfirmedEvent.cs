/*
 * Prism pub/sub event that publishes a bool telling subscribers whether the wizard was confirmed.
 */
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class IsWizardConfirmedEvent : PubSubEvent<bool>
    {
    }
}
