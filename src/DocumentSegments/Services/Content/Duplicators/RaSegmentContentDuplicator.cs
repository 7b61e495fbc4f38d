namespace DocumentSegments.Services.Content.Duplicators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Data.Interfaces;

    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;

    /// <summary>
    /// Duplicator for segments: runs the shared segment item handlers followed by the segment
    /// handlers.
    /// </summary>
    internal sealed class RaSegmentContentDuplicator : RaSegmentItemContentDuplicatorBase, IRaSegmentContentDuplicator
    {
        private readonly IReadOnlyCollection<IRaSegmentContentDuplicationHandler> _raSegmentContentDuplicationHandlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="RaSegmentContentDuplicator"/> class.
        /// </summary>
        /// <param name="documentsRepository">A repository of <see cref="IRatDocument"/> instances.</param>
        /// <param name="raSegmentContentDuplicationHandlers">Handlers used to duplicate the content of the RA segment.</param>
        /// <param name="raSegmentItemContentDuplicationHandlers">Handlers used to duplicate the content of the RA segment item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="raSegmentContentDuplicationHandlers"/> is <c>null</c>.</exception>
        public RaSegmentContentDuplicator(IRatDocumentsRepository documentsRepository,
                                       IRaSegmentContentDuplicationHandler[] raSegmentContentDuplicationHandlers,
                                       IRaSegmentItemContentDuplicationHandler[] raSegmentItemContentDuplicationHandlers)
            : base(documentsRepository, raSegmentItemContentDuplicationHandlers)
        {
            EnsureArg.IsNotNull(raSegmentContentDuplicationHandlers, nameof(raSegmentContentDuplicationHandlers));

            _raSegmentContentDuplicationHandlers = raSegmentContentDuplicationHandlers;
        }

        protected override IEnumerable<IRaSegmentItemContentDuplicationHandler> ChangeSegmentItemContentDuplicationHandlers(IEnumerable<IRaSegmentItemContentDuplicationHandler> segmentItemContentDuplicationHandlers)
        {
            // Order matters: shared item handlers run first, segment handlers after.
            return segmentItemContentDuplicationHandlers.Concat(_raSegmentContentDuplicationHandlers);
        }
    }
}
