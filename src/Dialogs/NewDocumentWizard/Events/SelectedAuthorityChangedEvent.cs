/*
 * Prism pub/sub event carrying the selected authority; the entry-point and taxonomy events share
 * this payload type.
 */
using Data;
using Prism.Events;

namespace Dialogs.NewDocumentWizard.Events
{
    public class SelectedAuthorityChangedEvent : PubSubEvent<TaxonomySelectorItem>
    {
    }
}
