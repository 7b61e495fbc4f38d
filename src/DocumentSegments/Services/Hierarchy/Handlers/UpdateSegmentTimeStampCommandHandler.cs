/*
 * Stamps a segment item with a fresh timestamp from the injected generator. Execute locates the
 * item through the base class's GetSegmentItem, handles it as IVersionable, and overwrites its
 * TimeStamp.
 */
using Common;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Services.Contracts.Versioning;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class UpdateSegmentTimeStampCommandHandler : SegmentItemHandlerBase, IUpdateSegmentItemTimeStampCommandHandler
    {
        private readonly ITimeStampGenerator _timeStampGenerator;

        public UpdateSegmentTimeStampCommandHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
                                                    ITimeStampGenerator timeStampGenerator)
            : base(findSegmentHierarchyItemQueryHandler)
        {
            Ensure.That(timeStampGenerator, "timeStampGenerator").IsNotNull();

            _timeStampGenerator = timeStampGenerator;
        }

        public void Execute(UpdateSegmentItemTimeStampCommand command)
        {
            Ensure.That(command, "command").IsNotNull();

            var versionableItem = FindSegmentItem(command);

            UpdateTimeStamp(versionableItem);
        }

        /// <summary>
        /// Returns the item typed as IVersionable, so UpdateTimeStamp relies only on the timestamp
        /// property.
        /// </summary>
        private IVersionable FindSegmentItem(UpdateSegmentItemTimeStampCommand command)
        {
            return GetSegmentItem(command.DocumentId, command.SegmentItemId);
        }

        private void UpdateTimeStamp(IVersionable versionableItem)
        {
            // Each call replaces the stored timestamp with a newly generated one, whether or not
            // anything else about the item changed.
            versionableItem.TimeStamp = _timeStampGenerator.GenerateTimeStamp();
        }
    }
}
