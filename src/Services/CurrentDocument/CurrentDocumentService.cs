/*
 * Holds the open document and coordinates switching documents and switching segments within a
 * document. Assigning a different document raises CurrentDocumentChangingEvent with the old
 * document, then stores the new one. It then loads the new document's referenced taxonomies and
 * any taxonomy extension. For non-DPM documents it also validates tag anchor data types. Finally
 * it raises CurrentDocumentChangedEvent. SetActiveSegmentAsync requests a segment change through a
 * domain event. It returns a task that completes when ActiveSegmentContentLoadedEvent next arrives
 * through the event aggregator.
 */
using System;
using System.Threading.Tasks;
using Data;
using Data.Events;
using DocumentSegments.Contracts.Events;
using Common;
using Common.Events;
using EnsureThat;
using Prism.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.TaxonomyExtension;
using Services.Contracts.Tagging;
using Services.Interfaces;
using CommonServiceLocator;

namespace Services.CurrentDocument
{
    public sealed class CurrentDocumentService : ICurrentDocumentService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDocumentInitializationService _documentInitializationService;
        private readonly ITagDataComplexTypeResolver _tagDataComplexTypeResolver;

        private IRatDocument _currentDocument;
        private bool _isDpmDocument;
        /// <summary>
        /// FinishTask completes this source. It is replaced on each segment change request, so only
        /// the most recent request's task is tied to the next loaded event.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource;

        /// <summary>
        /// Resolved from the service locator on first use rather than injected, then cached in the
        /// field below.
        /// </summary>
        private ITaxonomyExtensionLoadingService TaxonomyExtensionLoadingService => _taxonomyExtensionLoadingService ?? (_taxonomyExtensionLoadingService = ServiceLocator.Current.GetInstance<ITaxonomyExtensionLoadingService>());
        private ITaxonomyExtensionLoadingService _taxonomyExtensionLoadingService;

        public CurrentDocumentService(
            IEventAggregator eventAggregator,
            IDocumentInitializationService documentInitializationService,
            ITagDataComplexTypeResolver tagDataComplexTypeResolver)
        {
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(documentInitializationService, nameof(documentInitializationService)).IsNotNull();
            Ensure.That(tagDataComplexTypeResolver, nameof(tagDataComplexTypeResolver)).IsNotNull();

            _eventAggregator = eventAggregator;
            _documentInitializationService = documentInitializationService;
            _tagDataComplexTypeResolver = tagDataComplexTypeResolver;
        }

        public IRatDocument CurrentDocument
        {
            get => _currentDocument;

            set
            {
                // This is a reference comparison, so assigning the same document again raises no
                // events and does not reinitialize it.
                if (_currentDocument == value)
                {
                    return;
                }
                // The changing event carries the outgoing document, so it must be raised before
                // the field is overwritten. The changed event comes after initialization, so its
                // handlers see a document whose taxonomies are already loaded.
                RaiseCurrentDocumentChanging();
                _currentDocument = value;
                InitializeDocument();
                RaiseCurrentDocumentChanged();
            }
        }

        public Guid CurrentHierarchyItemId { get; set; }

        public bool IsDpmDocument
        {
            // A loaded document's own flag takes precedence. The stored value applies only while
            // no document is set.
            get => CurrentDocument?.IsDPMDocument ?? _isDpmDocument;
            set => _isDpmDocument = value;
        }

        public Task SetActiveSegmentAsync(Guid segmentId)
        {
            // When the requested segment is already current, a completed task is returned and no
            // events are raised.
            if (CurrentDocument.CurrentSegment.SegmentId == segmentId)
            {
                return Task.FromResult(true);
            }

            _taskCompletionSource = new TaskCompletionSource<bool>();
            // Unsubscribing first means repeated requests leave exactly one FinishTask
            // subscription.
            _eventAggregator.GetEvent<ActiveSegmentContentLoadedEvent>().Unsubscribe(FinishTask);
            _eventAggregator.GetEvent<ActiveSegmentContentLoadedEvent>().Subscribe(FinishTask);
            DomainEvents.Raise(new ActiveSegmentChangeRequestedEvent(segmentId));

            return _taskCompletionSource.Task;
        }

        private void FinishTask(object a)
        {
            // FinishTask unsubscribes itself, so only the first loaded event after a request
            // completes the task.
            _eventAggregator.GetEvent<ActiveSegmentContentLoadedEvent>().Unsubscribe(FinishTask);
            _taskCompletionSource.SetResult(true);
        }

        private void InitializeDocument()
        {
            // Setting the document to null still raises both events but skips all loading and
            // validation.
            if (_currentDocument == null)
            {
                return;
            }

            _documentInitializationService.LoadReferencedTaxonomies(_currentDocument);
            TaxonomyExtensionLoadingService.LoadTaxonomyExtensionIfNeeded(_currentDocument);
            
            if (!_currentDocument.IsDPMDocument)
            {
                _tagDataComplexTypeResolver.EnsureAnchorDataTypesAreValid(_currentDocument.TagAnchors.Items);
            }
        }

        private void RaiseCurrentDocumentChanging()
        {
            DomainEvents.Raise(new CurrentDocumentChangingEvent(_currentDocument));
        }

        private void RaiseCurrentDocumentChanged()
        {
            DomainEvents.Raise(new CurrentDocumentChangedEvent(_currentDocument));
        }
    }
}
