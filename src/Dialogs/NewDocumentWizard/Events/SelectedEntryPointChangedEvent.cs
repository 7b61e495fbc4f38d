/*
 * Prism pub/sub event carrying the selected entry point as a TaxonomySelectorItem; only the event
 * class sets it apart.
 */
using Data;
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class SelectedEntryPointChangedEvent : PubSubEvent<TaxonomySelectorItem>
    {
    }
}
