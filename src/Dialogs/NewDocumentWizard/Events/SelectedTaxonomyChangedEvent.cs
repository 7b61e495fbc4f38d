/*
 * Prism pub/sub event carrying the selected taxonomy as a TaxonomySelectorItem, told apart from
 * siblings by type.
 */
using Data;
using Prism.Events;

namespace Dialogs.NewDocumentWizard.Events
{
    public class SelectedTaxonomyChangedEvent : PubSubEvent<TaxonomySelectorItem>
    {
    }
}
