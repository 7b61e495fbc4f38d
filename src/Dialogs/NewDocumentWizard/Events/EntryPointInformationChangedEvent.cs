/*
 * Prism pub/sub event that carries an EntryPointInformation snapshot to its subscribers.
 */
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class EntryPointInformationChangedEvent : PubSubEvent<EntryPointInformation>
    {
    }
}
