/*
 * Copies the XBRL tuples linked to one document segment from the source document into the target
 * document. Each tuple is cloned through the factory rather than reused. The target's tuple
 * collection is saved once, after all clones have been added.
 */
namespace DocumentSegments.Services.Content.DuplicationHandlers
{
    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
    using EnsureThat;
    using Data;
    using Data.Interfaces;
    using System;
    using System.Linq;

    /// <summary>
    /// Represents tuples duplication handler.
    /// </summary>
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentItemContentDuplicationHandler" />
    internal sealed class TuplesDuplicationHandler : IRaSegmentItemContentDuplicationHandler
    {
        private readonly IXbrlTupleFactory _xbrlTupleFactory;

        /// <summary>
        /// Initializes new instance of <see cref="TuplesDuplicationHandler"/>.
        /// </summary>
        /// <param name="xbrlTupleFactory">The XBRL tuple factory.</param>
        /// <exception cref="ArgumentNullException"><paramref name="xbrlTupleFactory"/> is <c>null</c>.</exception>
        public TuplesDuplicationHandler(IXbrlTupleFactory xbrlTupleFactory)
        {
            Ensure.That(xbrlTupleFactory, nameof(xbrlTupleFactory)).IsNotNull();

            _xbrlTupleFactory = xbrlTupleFactory;
        }

        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId)
        {
            var tuples = sourceDocument.XbrlTuples.GetTuplesByDocumentSegmentId(sourceSegmentId);

            // Select is deferred, so each tuple is cloned as AddRange enumerates it. If the
            // segment has no tuples, the range is empty and only the save below runs.
            targetDocument.XbrlTuples.AddRange(tuples.Select(t => _xbrlTupleFactory.Clone(t)));
            // Follows AddRange so the newly added clones are included in the save.
            targetDocument.XbrlTuples.SaveChanges();
        }
    }
}
