/*
 * Keeps taxonomy node usage indicators in step with the XBRL tags of the current document. When
 * the current document is about to change, the updater stops listening to the old document's tag
 * collection, and once the change is done it starts listening to the new document's collection.
 * Each add or remove of tags then sends the affected element names, along with the action, to the
 * taxonomy view model.
 */
using System;
using System.Collections.Specialized;

using System.Linq;
using System.Collections.Generic;

using Common.Events;
using EnsureThat;
using Data;
using Data.Events;
using Services.Contracts.CurrentDocument;

namespace GalveRia
{
    internal sealed class TaxonomyNodeUsageIndicatorUpdater
        : IHandlesWithFilter<CurrentDocumentChangedEvent>
        , IHandlesWithFilter<CurrentDocumentChangingEvent>
    {
        private readonly TaxonomyViewModel _taxonomyViewModel;
        private readonly ICurrentDocumentService _currentDocumentService;

        public TaxonomyNodeUsageIndicatorUpdater(
            TaxonomyViewModel taxonomyViewModel,
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _taxonomyViewModel = taxonomyViewModel;
            _currentDocumentService = currentDocumentService;
        }

        public void Handle(CurrentDocumentChangedEvent @event)
        {
            AttachHandlers(@event.Document);
        }

        /// <summary>
        /// A null new document means there is no tag collection to attach to, so the event is
        /// filtered out.
        /// </summary>
        public bool CanHandle(CurrentDocumentChangedEvent @event)
           => @event.Document != null;

        public void Handle(CurrentDocumentChangingEvent @event)
        {
            DetachHandlers(@event.OldDocument);
        }

        public bool CanHandle(CurrentDocumentChangingEvent @event)
          => @event.OldDocument != null;

        private void AttachHandlers(IRatDocument document)
        {
            // The weak event manager stops the document's collection from keeping this updater
            // alive, but each attach still needs the matching RemoveHandler from the changing
            // event, or the old document keeps reporting.
            CollectionChangedEventManager.AddHandler(document.XbrlTags, OnTagsChanged);
        }

        private void DetachHandlers(IRatDocument document)
        {
            CollectionChangedEventManager.RemoveHandler(document.XbrlTags, OnTagsChanged);
        }

        private void OnTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace, Move and Reset changes are ignored, and so is every change while the
            // current document, not the sender, is a DPM document.
            if (_currentDocumentService.CurrentDocument.IsDPMDocument ||
                e.Action != NotifyCollectionChangedAction.Add && e.Action != NotifyCollectionChangedAction.Remove)
                return;

            IEnumerable<XbrlTagData> tags;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    tags = e.NewItems.Cast<XbrlTagData>().ToList();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    tags = e.OldItems.Cast<XbrlTagData>().ToList();
                    break;
                default:
                    throw new ArgumentException();
            }

            // Null or blank element names are dropped, so adding three tags where one has an empty
            // name passes two names.
            var elementNames = tags.Select(t => t.ElementName).Where(en => !string.IsNullOrWhiteSpace(en));
            _taxonomyViewModel.UpdateNodesUsageIndicator(elementNames, e.Action);
        }
    }
}
