/*
 * Turns each published AnchorSelectionRequestedEvent into a select-and-locate call on the tag
 * anchor position service. Senders only need the Prism event aggregator and never reference that
 * service. The subscription is made in the constructor, so an instance listens as soon as it is
 * built.
 */
using EnsureThat;
using global::Services.Presentation.Contracts;
using global::Services.Presentation.Contracts.Events;
using Prism.Events;

namespace Services.Presentation.DocumentTagAnchorPosition
{
   internal sealed class AnchorSelectionMonitor
   {
      private readonly IEventAggregator _eventAggregator;
      private readonly IDocumentTagAnchorPositionService _documentTagAnchorPositionService;

      public AnchorSelectionMonitor(IEventAggregator eventAggregator,
         IDocumentTagAnchorPositionService documentTagAnchorPositionService)
      {
         Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
         Ensure.That(documentTagAnchorPositionService, nameof(documentTagAnchorPositionService)).IsNotNull();

         _eventAggregator = eventAggregator;
         _documentTagAnchorPositionService = documentTagAnchorPositionService;

         AttachHandlers();
      }

      private void AttachHandlers()
      {
         _eventAggregator.GetEvent<AnchorSelectionRequestedEvent>().Subscribe(OnAnchorSelectionRequested);
      }

      private void OnAnchorSelectionRequested(AnchorSelectionRequestedEventArgs payload)
      {
         // The returned task is discarded, so this handler returns before selection completes.
         _documentTagAnchorPositionService.SelectAndLocateAsync(payload.AnchorId);
      }
   }
}
