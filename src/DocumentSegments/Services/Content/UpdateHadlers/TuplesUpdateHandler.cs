/*
 * Replaces the XBRL tuples of a target segment with clones of a source segment's tuples. Each
 * clone is reassigned to the target segment id before the target segment is cleared, the clones
 * are added and the collection is saved.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;
    using System.Linq;

    using Data;

    using Data.Interfaces;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;

    internal sealed class TuplesUpdateHandler : IRaSegmentItemContentUpdateHandler
    {
        private readonly IXbrlTupleFactory _xbrlTupleFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="TuplesUpdateHandler"/> class.
        /// </summary>
        /// <param name="xbrlTupleFactory">A factory used to create Tuples</param>
        /// <exception cref="ArgumentNullException"><paramref name="xbrlTupleFactory"/> is <c>null</c></exception>
        public TuplesUpdateHandler(IXbrlTupleFactory xbrlTupleFactory)
        {
            EnsureArg.IsNotNull(xbrlTupleFactory, nameof(xbrlTupleFactory));

            _xbrlTupleFactory = xbrlTupleFactory;
        }

        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            // The clones are materialised first, so the id change and the later AddRange work on
            // the same objects. If the source has no tuples, the target segment is still cleared
            // and ends empty.
            var tuples = sourceDocument.XbrlTuples.GetTuplesByDocumentSegmentId(sourceSegmentId)
                .Select(t => _xbrlTupleFactory.Clone(t))
                .ToList();
            tuples.ForEach(t => t.DocumentSegmentId = targetSegmentId);

            targetDocument.XbrlTuples.ClearDocumentSegment(targetSegmentId);
            targetDocument.XbrlTuples.AddRange(tuples);
            targetDocument.XbrlTuples.SaveChanges();
        }
    }
}
