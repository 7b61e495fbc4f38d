/*
 * Updates segment content by running the shared segment-item handlers from the base class,
 * followed by the segment-specific handlers. Concat keeps that order, so every shared handler runs
 * before any segment handler.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Interfaces;
using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;
using EnsureThat;
using Data;

namespace DocumentSegments.Services.Content.Updaters
{
    internal sealed class RaSegmentContentUpdater : RaSegmentItemContentUpdaterBase, IRaSegmentContentUpdater
    {
        readonly IReadOnlyCollection<IRaSegmentContentUpdateHandler> _raSegmentContentUpdateHandlers;
        public RaSegmentContentUpdater
        (
            IRatDocumentsRepository documentsRepository,
            IRaSegmentContentUpdateHandler[] raSegmentContentUpdateHandlers,
            IRaSegmentItemContentUpdateHandler[] raSegmentItemContentUpdateHandlers

        )
            : base(documentsRepository, raSegmentItemContentUpdateHandlers)
        {
            Ensure.That(raSegmentContentUpdateHandlers, "raSegmentContentUpdateHandlers").IsNotNull();
            _raSegmentContentUpdateHandlers = raSegmentContentUpdateHandlers;
        }

        /// <summary>
        /// Appends rather than replaces, so the base handlers are never skipped.
        /// </summary>
        protected override IEnumerable<IRaSegmentItemContentUpdateHandler> ChangeSegmentItemContentUpdateHandlers(IEnumerable<IRaSegmentItemContentUpdateHandler> segmentItemContentUpdateHandlers)
        {
            return segmentItemContentUpdateHandlers.Concat(_raSegmentContentUpdateHandlers);
        }
    }
}
