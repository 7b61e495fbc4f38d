/*
 * Applies an edit command to an existing segment item and rolls the item back if it fails
 * validation. Execute snapshots the item with the converter's Clone, maps the command onto the
 * live item, then validates it against its document. On success it raises SegmentTypeChangedEvent
 * as a domain event when a segment's type differs from the snapshot. On failure it maps the
 * snapshot back onto the item and throws with the validator's message.
 */
using System;
using Common.Events;
using Data.DocumentSegments;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Converters;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class EditSegmentItemCommandHandler : SegmentItemHandlerBase, IEditSegmentItemCommandHandler
    {
        private readonly IRaSegmentItemConverter _segmentItemConverter;
        private readonly IRaSegmentItemValidationService _validationService;

        public EditSegmentItemCommandHandler(IRaSegmentItemConverter segmentItemConverter,
                                             IRaSegmentItemValidationService validationService,
                                             IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler)
            : base(findSegmentHierarchyItemQueryHandler)
        {
            Ensure.That(segmentItemConverter, "segmentItemConverter").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();

            _segmentItemConverter = segmentItemConverter;
            _validationService = validationService;
        }

        public void Execute(EditSegmentItemCommandBase command)
        {
            Ensure.That(command, "command").IsNotNull();

            var segmentItem = GetSegmentItem(command.DocumentId, command.Id);

            // The snapshot must be taken before Map, because Map writes into segmentItem itself.
            // The copy is what restores the item below and what the type comparison reads.
            var oldSegmentItem = _segmentItemConverter.Clone(segmentItem);

            _segmentItemConverter.Map(command, segmentItem);

            var validationResult = _validationService.Validate(command.DocumentId, segmentItem);

            if (validationResult.IsValid)
            {
                RaiseEventIfSegmentTypeChanged(command.DocumentId, segmentItem, oldSegmentItem);

                return;
            }

            // The pre-edit values are restored before throwing, so a caller that catches the
            // exception sees the item as it was.
            _segmentItemConverter.Map(oldSegmentItem, segmentItem);

            throw new InvalidOperationException(validationResult.ErrorMessage);
        }

        /// <summary>
        /// Does nothing unless both the edited item and its snapshot are IRaSegment instances. In
        /// that case only a differing SegmentType raises the event.
        /// </summary>
        private static void RaiseEventIfSegmentTypeChanged(Guid documentId, IRaSegmentItem newSegmentItem, IRaSegmentItem oldSegmentItem)
        {
            var newSegment = newSegmentItem as IRaSegment;

            if (newSegment == null)
            {
                return;
            }

            var oldSegment = oldSegmentItem as IRaSegment;

            if (oldSegment == null)
            {
                return;
            }

            if (newSegment.SegmentType != oldSegment.SegmentType)
            {
                RaiseSegmentTypeChanged(documentId, newSegment.Id);
            }
        }

        private static void RaiseSegmentTypeChanged(Guid documentId, Guid segmentId)
        {
            DomainEvents.Raise(new SegmentTypeChangedEvent(documentId, segmentId));
        }
    }
}
