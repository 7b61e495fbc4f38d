/*
 * Assigns a freshly generated time stamp to every segment in a document's hierarchy that has none.
 * Execute loads the document root and hands its children to Fill, which walks the tree one level
 * at a time. At each level Fill stamps the segments whose TimeStamp is null, then gathers the
 * children of every container at that level and recurses on them. The walk ends at the first empty
 * level, and the segments are changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.DocumentSegments;
using Common;
using Common.Extensions;
using Common.ServiceInfrastructure;
using EnsureThat;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using Services.Contracts.Versioning;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class FillSegmentEmptyTimeStampsCommandHandler : IFillSegmentEmptyTimeStampsCommandHandler
    {
        private readonly IGetRootQueryHandler _getRootQueryHandler;
        private readonly ITimeStampGenerator _timeStampGenerator;

        public FillSegmentEmptyTimeStampsCommandHandler(IGetRootQueryHandler getRootQueryHandler, ITimeStampGenerator timeStampGenerator)
        {
            Ensure.That(getRootQueryHandler, "getRootQueryHandler").IsNotNull();
            Ensure.That(timeStampGenerator, "timeStampGenerator").IsNotNull();
            
            _getRootQueryHandler = getRootQueryHandler;
            _timeStampGenerator = timeStampGenerator;
        }

        public void Execute(FillSegmentEmptyTimeStampsCommand command)
        {
            Ensure.That(command, "command").IsNotNull();
            
            var root = _getRootQueryHandler.Execute(new GetRootQuery(command.DocumentId));
            // A missing root throws, so a document with no root is never treated as having nothing
            // to stamp.
            if (root == null)
            {
                throw new InvalidOperationException("Root is not found");
            }
            Fill(root.Children.ToReadOnly());
        }

        private void Fill(IReadOnlyCollection<IRaSegmentItem> items)
        {
            if (!items.Any())
            {
                return;
            }
            
            // The generator is called once for each unstamped segment, so no stamp is reused, and
            // segments that already have a stamp keep it.
            foreach (var segment in items.OfType<IRaSegment>().Where(item => item.TimeStamp == null))
            {
                segment.TimeStamp = _timeStampGenerator.GenerateTimeStamp();
            }

            // Recursion depth equals the depth of the hierarchy; a level that has items but no
            // containers produces an empty collection, and the guard above ends the walk.
            Fill(items.OfType<IRaSegmentItemContainer>().SelectMany(i => i.Children).ToReadOnly());
        }
    }
}
