using System;

using Common.ViewModelInfrastructure;

using EnsureThat;

using Prism.Events;

namespace DocumentSegments.Contracts.Events
{
    /// <summary>
    /// Trackable content is required and rejected when null; the segment item id is not checked.
    /// </summary>
    public sealed class TrackableSegmentItemContentAddedEventPayload
    {
        public TrackableSegmentItemContentAddedEventPayload(Guid segmentItemId, IChangeTrackingViewModel trackableContent)
        {
            Ensure.That(trackableContent, nameof(trackableContent)).IsNotNull();

            SegmentItemId = segmentItemId;
            TrackableContent = trackableContent;
        }

        public Guid SegmentItemId { get; }
        public IChangeTrackingViewModel TrackableContent { get; }
    }

    /// <summary>
    /// Published by the <see cref="ISegmentItemContentLoader"/> after the content of a segment item was loaded.
    /// Indicates that a change-tracking enabled view model was generated and added to the segment item.
    /// </summary>
    public class TrackableSegmentItemContentAddedEvent : PubSubEvent<TrackableSegmentItemContentAddedEventPayload>
    {
    }
}
