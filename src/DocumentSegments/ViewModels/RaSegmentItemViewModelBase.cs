/*
 * Provides the shared state of items in the segment hierarchy: parent link, order, name,
 * suppression rule, and whether the item is tagged in the current document. The constructor
 * creates a name editor, which the Name setter keeps in step with Name. It also subscribes to
 * content-added events filtered to this item's Id, so trackable content published for the item is
 * attached as its child. Timestamp updates are sent to the hierarchy service as a command keyed by
 * document and item Id.
 */
using System;
using Data;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Services;
using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Prism.Events;
using Services.Contracts.CurrentDocument;

namespace DocumentSegments.ViewModels
{
    internal abstract class RaSegmentItemViewModelBase : RaSegmentHierarchyItemViewModelBase, IRaSegmentItemViewModel
    {
        protected readonly Services.IRaSegmentHierarchyService SegmentHierarchyService;
        protected readonly IRaCurrentDocumentService RaCurrentDocumentService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICurrentDocumentService _currentDocumentService;

        protected RaSegmentItemViewModelBase(Services.IRaSegmentHierarchyService segmentHierarchyService,
            IRaCurrentDocumentService raCurrentDocumentService,
            IEventAggregator eventAggregator,
            ICurrentDocumentService currentDocumentService,
            IPropertyChangeTracker propertyChangeTracker) : base(currentDocumentService, propertyChangeTracker)
        {
            Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();
            Ensure.That(raCurrentDocumentService, "raCurrentDocumentService").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();

            SegmentHierarchyService = segmentHierarchyService;
            RaCurrentDocumentService = raCurrentDocumentService;
            _eventAggregator = eventAggregator;
            _currentDocumentService = currentDocumentService;

            // NameEditor must exist before any later assignment to Name, because the Name setter
            // writes through to it. Creating it here, before the handlers are attached, makes that
            // hold.
            InitializeMembers();
            AttachHandlers();
        }

        /// <summary>
        /// Set by the containing folder's Children handler when this item is added to it.
        /// </summary>
        public IRaSegmentItemContainerViewModel Parent { get; set; }

        private int _order;
        public int Order
        {
            get { return _order; }
            set { SetValue(ref _order, value); }
        }

        private Guid? _suppressionRuleId;
        public Guid? SuppressionRuleId
        {
            get { return _suppressionRuleId; }
            set { SetValue(ref _suppressionRuleId, value); }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // The value is copied to NameEditor only when SetValue returns true. When SetValue
                // returns false, the editor is left untouched.
                if (SetValue(ref _name, value) == false)
                {
                    return;
                }

                NameEditor.Name = value;
            }
        }

        /// <summary>
        /// The tag anchor is looked up by the item's Id text. The result is false when there is no
        /// current document, when no anchor has that key, or when the anchor has no tags. It is
        /// true only when the anchor has at least one tag.
        /// </summary>
        public bool IsTagged => _currentDocumentService.CurrentDocument?.TagAnchors.TryFind(Id.ToString())?.Tags.IsNotEmpty() == true;

        /// <summary>
        /// IsTagged is computed each time it is read and raises no change notification of its own.
        /// Callers must invoke this method after tags change so that bindings read the value again.
        /// </summary>
        public void RefreshTaggedState()
        {
            OnPropertyChanged(nameof(IsTagged));
        }

        public override string ToString()
        {
            return Name;
        }

        protected override void UpdateTimeStamp()
        {
            // The document Id comes from the Ra current-document service, not from the generic one
            // used by IsTagged.
            SegmentHierarchyService.Execute(new UpdateSegmentItemTimeStampCommand(RaCurrentDocumentService.CurrentDocument.Id,
                Id));
        }

        private void InitializeMembers()
        {
            NameEditor = new RaSegmentItemNameEditorViewModel(this, SegmentHierarchyService, RaCurrentDocumentService);
        }

        private void AttachHandlers()
        {
            // The filter predicate lets only payloads whose SegmentItemId equals this item's Id
            // reach the handler. Each item keeps its own subscription.
            _eventAggregator.GetEvent<TrackableSegmentItemContentAddedEvent>()
                .Subscribe(OnTrackableContentAdded, 
                payload => payload.SegmentItemId == Id);
        }

        private void OnTrackableContentAdded(TrackableSegmentItemContentAddedEventPayload payload)
        {
            AttachChild(payload.TrackableContent, true);
        }
    }
}
