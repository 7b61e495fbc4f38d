/*
 * Builds InlineTagAnchor objects bound to a document's tag anchor and table cell collections, and
 * turns on change tracking unless the document's IsDPMDocument flag is set. The Clone overloads
 * all end in one private method. It creates a fresh anchor through Create, so the same tracking
 * rule applies, and then copies the source's data, properties and tags onto it. The overload
 * without a document looks the document up in the repository by the anchor's DocumentId.
 */
using System;
using System.Collections.Generic;
using Common.ViewModelInfrastructure;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using SuccincT.Options;

namespace Tagging
{
    internal class TagAnchorFactory: ITagAnchorFactory
    {
        private readonly IMonetaryDataObjectScalesUpdater _monetaryDataObjectScalesUpdater;
        private readonly IPropertyChangeTracker<InlineTagAnchor> _propertyChangeTracker;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly IRatDocumentsRepository _documentsRepository;

        /// <summary>
        /// EnsureThat throws on a null dependency, so a constructed factory always holds all four.
        /// </summary>
        public TagAnchorFactory(IGenericDataObjectFactory genericDataObjectFactory,
            IRatDocumentsRepository documentsRepository,  IMonetaryDataObjectScalesUpdater monetaryDataObjectScalesUpdater,
            IPropertyChangeTracker<InlineTagAnchor> propertyChangeTracker)
        {
            Ensure.That(monetaryDataObjectScalesUpdater, nameof(monetaryDataObjectScalesUpdater)).IsNotNull();
            Ensure.That(propertyChangeTracker, nameof(propertyChangeTracker)).IsNotNull();
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();

            _monetaryDataObjectScalesUpdater = monetaryDataObjectScalesUpdater;
            _propertyChangeTracker = propertyChangeTracker;
            _genericDataObjectFactory = genericDataObjectFactory;
            _documentsRepository = documentsRepository;
        }

        /// <summary>
        /// Uses a new GUID string as the id and places the anchor in the document's current
        /// segment.
        /// </summary>
        public ITagAnchor Create(IRatDocument document)
        {
            var anchor = Create(Guid.NewGuid().ToString(), document);
            anchor.DocumentSegmentId = document.CurrentSegment.SegmentId;

            return anchor;
        }
        
        public ITagAnchor Create(string id, IRatDocument document)
        {
            var anchor = CreateInternal(id, document);
            
            if (!document.IsDPMDocument)
            {
                anchor.StartChangeTracking();
            }

            return anchor;
        }

        /// <summary>
        /// Keeps the source's id, so the clone and the source share one id.
        /// </summary>
        public ITagAnchor Clone(ITagAnchor anchor)
        {
            Ensure.That(anchor, nameof(anchor)).IsNotNull();

            return Clone(anchor, anchor.Id);
        }

        public ITagAnchor Clone(ITagAnchor anchor, IRatDocument document)
        {
            Ensure.That(anchor, nameof(anchor)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            return Clone(anchor, anchor.Id, document);
        }
        
        public ITagAnchor Clone(ITagAnchor anchor, string newId)
        {
            Ensure.That(anchor, nameof(anchor)).IsNotNull();
            Ensure.That(newId, nameof(newId)).IsNotNullOrWhiteSpace();

            var document = _documentsRepository.Find(anchor.DocumentId);
            return Clone(anchor, newId, document);
        }

        private InlineTagAnchor CreateInternal(string id, IRatDocument document) =>
            new InlineTagAnchor(id, document.Id, document.TagAnchors, document.TableCells,
                _monetaryDataObjectScalesUpdater, _propertyChangeTracker);

        /// <summary>
        /// Tracking starts inside Create, before any property below is assigned, so for tracked
        /// anchors these assignments happen with tracking on.
        /// </summary>
        private ITagAnchor Clone(ITagAnchor anchor, string newId, IRatDocument document)
        {
            var clone = Create(newId, document);

            // Data gets a copy made by the data object factory, and a null stays null; the other
            // values are assigned directly.
            clone.Data = anchor.Data == null ? null : _genericDataObjectFactory.Clone(anchor.Data);
            clone.RollForwardDO = anchor.RollForwardDO;
            clone.DocumentSegmentId = anchor.DocumentSegmentId;
            clone.TableReferenceId = anchor.TableReferenceId;

            // Name is set only when the source has one; otherwise the clone keeps whatever Create
            // gave it.
            anchor.Name.MatchExec(n => clone.Name = n);
            
            clone.Position = anchor.Position;
            clone.IsReadOnly = anchor.IsReadOnly;
            clone.IsInsideTable = anchor.IsInsideTable;

            clone.Tags.AddRange(anchor.Tags);

            return clone;
        }
    }
}
