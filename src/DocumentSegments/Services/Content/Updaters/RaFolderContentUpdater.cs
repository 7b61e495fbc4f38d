/*
 * Updates folder content by running the shared segment-item handlers from the base class, followed
 * by the folder-specific handlers. Concat keeps that order, so every shared handler runs before
 * any folder handler.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Interfaces;
using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;
using EnsureThat;
using Data;

namespace DocumentSegments.Services.Content.Updaters
{
    internal sealed class RaFolderContentUpdater : RaSegmentItemContentUpdaterBase, IRaFolderContentUpdater
    {
        private readonly IReadOnlyCollection<IRaFolderContentUpdateHandler> _raFolderContentUpdateHandlers;
        public RaFolderContentUpdater
        (
            IRatDocumentsRepository documentsRepository,
            IRaFolderContentUpdateHandler[] raFolderContentUpdateHandlers,
            IRaSegmentItemContentUpdateHandler[] raSegmentItemContentUpdateHandlers)
            : base(documentsRepository, raSegmentItemContentUpdateHandlers)
        {
            Ensure.That(raFolderContentUpdateHandlers, "raFolderContentUpdateHandlers").IsNotNull();
            _raFolderContentUpdateHandlers = raFolderContentUpdateHandlers;
        }

        /// <summary>
        /// Appends rather than replaces, so the base handlers are never skipped.
        /// </summary>
        protected override IEnumerable<IRaSegmentItemContentUpdateHandler> ChangeSegmentItemContentUpdateHandlers(IEnumerable<IRaSegmentItemContentUpdateHandler> segmentItemContentUpdateHandlers)
        {
            return segmentItemContentUpdateHandlers.Concat(_raFolderContentUpdateHandlers);
        }
    }
}
