using System;
using Data.DocumentSegments;
using Data.Events;
using DevExpress.XtraRichEdit;
using DocumentSegments.Contracts.Events;
using DocumentSegments.ViewModels;
using Prism.Events;
using Xunit;

namespace GalveRia.Tests.DocumentSegments
{
    /// <summary>
    /// A segment's content view model, which marks the segment changed when the document is saved
    /// or closed: it counts the content changes of its own segment while it tracks them, and the
    /// suppression marker changes of its own segment at any time; a segment with no new content
    /// is not tracked.
    /// </summary>
    public class SegmentContentTrackingTests
    {
        private readonly EventAggregator _eventAggregator = new EventAggregator();

        private RaSegmentContentViewModel Track(RaSegmentContent content)
        {
            var viewModel = new RaSegmentContentViewModel(_eventAggregator, content);
            viewModel.StartChangeTracking();
            return viewModel;
        }

        private void ChangeContent(Guid segmentId) => _eventAggregator.GetEvent<SegmentContentChangedEvent>().Publish(segmentId);

        [Fact]
        public void OnlyTheOwnSegmentsContentChangesCountWhileTracked()
        {
            var content = new RaSegmentContent(Guid.NewGuid(), new RichEditDocumentServer().Document);
            var viewModel = Track(content);

            ChangeContent(Guid.NewGuid());
            Assert.False(viewModel.IsChanged);

            ChangeContent(content.SegmentId);
            Assert.True(viewModel.IsChanged);

            viewModel.AcceptChanges();
            viewModel.StopChangeTracking();
            ChangeContent(content.SegmentId);
            Assert.False(viewModel.IsChanged);
        }

        [Fact]
        public void ASegmentWithoutNewContentCountsOnlyItsSuppressionMarkerChanges()
        {
            var content = new RaSegmentContent(Guid.NewGuid(), new RichEditDocumentServer().Document) { NewContent = null };
            var viewModel = Track(content);

            ChangeContent(content.SegmentId);
            viewModel.Handle(new ContentSuppressionMarkerChangedEvent(Guid.NewGuid()));
            Assert.False(viewModel.IsChanged);

            viewModel.Handle(new ContentSuppressionMarkerChangedEvent(content.SegmentId));
            Assert.True(viewModel.IsChanged);
        }
    }
}
