/*
 * Prism pub-sub event whose payload carries the id of one anchor to select.
 */
using Prism.Events;

namespace Services.Presentation.Contracts.Events
{
    public class AnchorSelectionRequestedEvent : PubSubEvent<AnchorSelectionRequestedEventArgs>
    {
    }
    
    public class AnchorSelectionRequestedEventArgs
    {
        public string AnchorId { get; set; }
    }
}
