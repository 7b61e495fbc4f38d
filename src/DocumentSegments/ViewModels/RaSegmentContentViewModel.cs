using System;
using Common.Events;
using Common.ViewModelInfrastructure;
using Data.DocumentSegments;
using Data.Events;
using EnsureThat;
using Prism.Events;
using DocumentSegments.Contracts.Events;

namespace DocumentSegments.ViewModels
{
	/// <summary>
	/// Represents a view model for document segment content.
	/// </summary>
	public sealed class RaSegmentContentViewModel : NotifyPropertyChanged, IRaSegmentContentViewModel, IHandles<ContentSuppressionMarkerChangedEvent>
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly IRaSegmentContent _segmentContent;
		private bool _isChanged;

		/// <summary>
		/// Initializes a new instance of the RaSegmentContentViewModel class with specified event aggregator and segment content model.
		/// </summary>
		/// <param name="eventAggregator">An instance of the IEventAggregator.</param>
		/// <param name="segmentContent">An instance of the model for document segment content.</param>
		public RaSegmentContentViewModel(IEventAggregator eventAggregator, IRaSegmentContent segmentContent)
		{
			Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
			Ensure.That(segmentContent, "segmentContent").IsNotNull();
			_eventAggregator = eventAggregator;
			_segmentContent = segmentContent;
		}

		#region Public Methods

		/// <summary>
		/// Clears the changed flag without touching tracking subscriptions, so later content or
		/// marker events set it again.
		/// </summary>
		public void AcceptChanges()
		{
			IsChanged = false;
		}

		public bool IsChanged
		{
			get { return _isChanged; }
			private set
			{
				_isChanged = value;
				OnPropertyChanged("IsChanged");
			}
		}

		/// <summary>
		/// Subscribes on the document content changed events.
		/// </summary>
		public void StartChangeTracking()
		{
			// Segments without new content are never tracked, so start and stop are both no-ops
			// for them and IsChanged stays false unless a suppression marker event arrives.
			if (_segmentContent.NewContent == null)
			{
				return;
			}
			// The filter delivers only events for this segment's id, so one shared event can serve
			// every segment view model.
			_eventAggregator.GetEvent<SegmentContentChangedEvent>().Subscribe(OnSegmentContentChanged, ThreadOption.PublisherThread, false,
				segmentId => segmentId == _segmentContent.SegmentId);
		}

		/// <summary>
		/// Unsubscribes from the document content changed events.
		/// </summary>
		public void StopChangeTracking()
		{
			if (_segmentContent.NewContent == null)
			{
				return;
			}
			_eventAggregator.GetEvent<SegmentContentChangedEvent>().Unsubscribe(OnSegmentContentChanged);
		}

		public void Handle(ContentSuppressionMarkerChangedEvent @event)
		{
			// Marker events for other segments are ignored; a matching one marks this content
			// changed even when content tracking is off.
			if (@event.SegmentId != _segmentContent.SegmentId)
			{
				return;
			}

			IsChanged = true;
		}

		#endregion Public Methods

		#region Callbacks

		/// <summary>
		/// Handles events raised when the document content is changed.
		/// </summary>
		/// <param name="segmentId">An instance of the Id for the changed segment.</param>
		private void OnSegmentContentChanged(Guid segmentId)
		{
			IsChanged = true;
		}

		#endregion Callbacks
	}
}
