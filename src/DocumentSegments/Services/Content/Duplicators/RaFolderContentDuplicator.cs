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
    /// Duplicator for folders: runs the shared segment item handlers followed by the folder
    /// handlers.
    /// </summary>
    internal sealed class RaFolderContentDuplicator : RaSegmentItemContentDuplicatorBase, IRaFolderContentDuplicator
    {
        private readonly IReadOnlyCollection<IRaFolderContentDuplicationHandler> _raFolderContentDuplicationHandlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="RaFolderContentDuplicator"/> class.
        /// </summary>
        /// <param name="documentsRepository">A repository of <see cref="IRatDocument"/> instances.</param>
        /// <param name="raFolderContentDuplicationHandlers">Handlers used to duplicate the content of the RA folder.</param>
        /// <param name="raSegmentItemContentDuplicationHandlers">Handlers used to duplicate the content of the RA segment item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="raFolderContentDuplicationHandlers"/> is <c>null</c>.</exception>
        public RaFolderContentDuplicator(IRatDocumentsRepository documentsRepository,
                                       IRaFolderContentDuplicationHandler[] raFolderContentDuplicationHandlers,
                                       IRaSegmentItemContentDuplicationHandler[] raSegmentItemContentDuplicationHandlers)
            : base(documentsRepository, raSegmentItemContentDuplicationHandlers)
        {
            EnsureArg.IsNotNull(raFolderContentDuplicationHandlers, nameof(raFolderContentDuplicationHandlers));

            _raFolderContentDuplicationHandlers = raFolderContentDuplicationHandlers;
        }

        protected override IEnumerable<IRaSegmentItemContentDuplicationHandler> ChangeSegmentItemContentDuplicationHandlers(IEnumerable<IRaSegmentItemContentDuplicationHandler> segmentContentDuplicationHandlers)
        {
            // Order matters: shared item handlers run first, folder handlers after.
            return segmentContentDuplicationHandlers.Concat(_raFolderContentDuplicationHandlers);
        }
    }
}
