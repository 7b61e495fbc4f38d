/*
 * Prism pub/sub event carrying a bool for whether XBRL output is required.
 */
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class IsXbrlOutputRequiredChangedEvent : PubSubEvent<bool>
    {
    }
}
