/*
 * Represents one segment in the hierarchy tree. It holds bindable settings that notify through
 * SetValue and an attached page-number settings child, and it can tell whether it is the first
 * section segment of the current document. Change tracking pairs the base tracking with weak
 * PropertyChanged subscriptions on itself and its page-number settings. Time-stamp updates depend
 * on ShouldCascadeSegmentChangesFromTemplateToReports. When it is true, the overridable
 * UpdateTimeStamp path goes through. When it is false, only tracked property changes update the
 * stamp, via OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data.DocumentSegments;
using DocumentSegments.Services;
using EnsureThat;
using Prism.Events;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal sealed class RaSegmentViewModel : RaSegmentItemViewModelBase,
        IRaSegmentViewModel,
        IDocumentEditorStateAware
    {
        /// <summary>
        /// The tracker is kept here as well as passed to the base class, so OnPropertyChanged can
        /// look up the tracking state of each property name.
        /// </summary>
        private readonly IPropertyChangeTracker<RaSegmentViewModel> _propertyChangeTracker;
        /// <summary>
        /// The factory is called once, during construction, to create PageNumberSettings.
        /// </summary>
        private readonly Func<PageNumberSettingsViewModel> _pageNumberSettingsViewModelFactory;

        private SegmentType _segmentType;
        private string _tableOfContentsEntry;
        private int _tableOfContentsEntryLevel;
        private bool _linkToPreviousSectionFooter;
        private bool _linkToPreviousSectionHeader;
        private bool _shouldAllowSegmentContentToBeEditedInReports;
        private bool _shouldCascadeSegmentChangesFromTemplateToReports;

        public RaSegmentViewModel(
            IRaSegmentHierarchyService segmentHierarchyService,
            IRaCurrentDocumentService raCurrentDocumentService,
            IEventAggregator eventAggregator,
            ICurrentDocumentService currentDocumentService,
            IDocumentEditorState documentEditorState,
            IPropertyChangeTracker<RaSegmentViewModel> propertyChangeTracker,
            Func<PageNumberSettingsViewModel> pageNumberSettingsViewModelFactory)
            : base(segmentHierarchyService, raCurrentDocumentService, eventAggregator, currentDocumentService, propertyChangeTracker)
        {
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(pageNumberSettingsViewModelFactory, "pageNumberSettingsViewModelFactory").IsNotNull();

            DocumentEditorState = documentEditorState;
            _propertyChangeTracker = propertyChangeTracker;
            _pageNumberSettingsViewModelFactory = pageNumberSettingsViewModelFactory;

            // This must run after the factory field is assigned, because InitializeMembers calls
            // it.
            InitializeMembers();
        }

        public SegmentType SegmentType
        {
            get => _segmentType;
            set => SetValue(ref _segmentType, value, () => SegmentType);
        }

        /// <summary>
        /// Searches the current document's root children depth-first by Order for the first segment
        /// whose type IsSection. It returns true only if that segment's Id is this Id, and false
        /// when none is found. For example, with a container (Order 1) holding section A and a
        /// section B (Order 2), A is the first segment.
        /// </summary>
        public bool IsFirstSegment()
        {
            return TryGetFirstSegment(GetRootChildren())
                .MatchResult((s) => s.Id == Id, false);
        }

        /// <summary>
        /// These two are auto-properties that bypass SetValue, so changing them raises no
        /// PropertyChanged and never reaches OnPropertyChanged.
        /// </summary>
        public bool IsHidden { get; set; }

        public bool ShouldBeIncludedInHiddenSection { get; set; }

        public string TableOfContentsEntry
        {
            get => _tableOfContentsEntry;
            set => SetValue(ref _tableOfContentsEntry, value, () => TableOfContentsEntry);
        }

        public int TableOfContentsEntryLevel
        {
            get => _tableOfContentsEntryLevel;
            set => SetValue(ref _tableOfContentsEntryLevel, value, () => TableOfContentsEntryLevel);
        }

        public bool LinkToPreviousSectionHeader
        {
            get => _linkToPreviousSectionHeader;
            set => SetValue(ref _linkToPreviousSectionHeader, value, () => LinkToPreviousSectionHeader);
        }

        public bool LinkToPreviousSectionFooter
        {
            get => _linkToPreviousSectionFooter;
            set => SetValue(ref _linkToPreviousSectionFooter, value, () => LinkToPreviousSectionFooter);
        }

        public bool ShouldAllowSegmentContentToBeEditedInReports
        {
            get => _shouldAllowSegmentContentToBeEditedInReports;
            set => SetValue(ref _shouldAllowSegmentContentToBeEditedInReports, value, () => ShouldAllowSegmentContentToBeEditedInReports);
        }

        public bool ShouldCascadeSegmentChangesFromTemplateToReports
        {
            get => _shouldCascadeSegmentChangesFromTemplateToReports;
            set => SetValue(ref _shouldCascadeSegmentChangesFromTemplateToReports, value, () => ShouldCascadeSegmentChangesFromTemplateToReports);
        }

        public IPageNumberSettingsViewModel PageNumberSettings { get; private set; }

        public IDocumentEditorState DocumentEditorState { get; }

        /// <summary>
        /// Start and Stop should be called in pairs so that the weak handlers added here are
        /// removed again.
        /// </summary>
        public override void StartChangeTracking()
        {
            base.StartChangeTracking();
            StartSegmentPropertiesChangeTracking();
        }

        public override void StopChangeTracking()
        {
            base.StopChangeTracking();
            StopSegmentPropertiesChangeTracking();
        }

        /// <summary>
        /// With cascading off, this path does nothing, and stamping is left to OnPropertyChanged.
        /// </summary>
        protected override void UpdateTimeStamp()
        {
            if (!ShouldCascadeSegmentChangesFromTemplateToReports)
                return;

            base.UpdateTimeStamp();
        }

        private void InitializeMembers()
        {
            // PageNumberSettings is created and attached before tracking can start, so it always
            // exists when the subscriptions are added.
            PageNumberSettings = _pageNumberSettingsViewModelFactory();
            AttachChild(PageNumberSettings, true);
            // The default of true is set through SetValue before tracking begins, so it does not
            // reach OnPropertyChanged.
            ShouldCascadeSegmentChangesFromTemplateToReports = true;
        }

        /// <summary>
        /// Pre-order search that sorts each level by Order. A section segment is returned at once.
        /// A non-section item that is also a container is searched below, and anything else is
        /// skipped.
        /// </summary>
        private static SuccincT.Options.Option<IRaSegment> TryGetFirstSegment(IEnumerable<IRaSegmentHierarchyItem> items)
        {
            foreach (var item in items.OrderBy((i) => i.Order))
            {
                switch (item)
                {
                    case IRaSegment segmentItem when segmentItem.SegmentType.IsSection():
                        return SuccincT.Options.Option<IRaSegment>.Some(segmentItem);
                    case IRaSegmentItemContainer container:
                        var result = TryGetFirstSegment(container.Children);
                        if (result.HasValue)
                        {
                            return result;
                        }
                        break;
                }
            }

            return SuccincT.Options.Option<IRaSegment>.None();
        }

        /// <summary>
        /// Only the root's children are searched; the root itself is never tested as a segment.
        /// </summary>
        private IEnumerable<IRaSegmentHierarchyItem> GetRootChildren()
        {
            return SegmentHierarchyService
                .Execute(new Services.Hierarchy.CommandsAndQueries.GetRootQuery(RaCurrentDocumentService.CurrentDocument.Id))
                .Children;
        }

        private void StartSegmentPropertiesChangeTracking()
        {
            // Subscribing to its own PropertyChanged routes every SetValue change into
            // OnPropertyChanged. PageNumberSettings changes share the handler, and their property
            // names are looked up in this class's tracker.
            WeakEventManager<RaSegmentViewModel, PropertyChangedEventArgs>.AddHandler(this, nameof(PropertyChanged), OnPropertyChanged);
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(PageNumberSettings, nameof(PropertyChanged), OnPropertyChanged);
        }

        private void StopSegmentPropertiesChangeTracking()
        {
            WeakEventManager<RaSegmentViewModel, PropertyChangedEventArgs>.RemoveHandler(this, nameof(PropertyChanged), OnPropertyChanged);
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(PageNumberSettings, nameof(PropertyChanged), OnPropertyChanged);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Stops when the property is not tracked, or when cascading is on. With cascading off,
            // a tracked change such as TableOfContentsEntry reaches the stamp update.
            if (_propertyChangeTracker.GetPropertyTrackingState(eventArgs.PropertyName) == PropertyTrackingState.NotTracked || ShouldCascadeSegmentChangesFromTemplateToReports)
                return;

            // The base version is called directly. The override would return here, since cascading
            // is known to be false.
            base.UpdateTimeStamp();
        }
    }
}
