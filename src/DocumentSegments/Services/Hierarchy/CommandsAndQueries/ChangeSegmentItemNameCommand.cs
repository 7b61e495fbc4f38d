/*
 * Command for renaming one segment item of a document; the item id and the new name are both set
 * after construction.
 */
using Common;
using System;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class ChangeSegmentItemNameCommand : DocumentCommandBase
    {
        public ChangeSegmentItemNameCommand(Guid documentId)
            : base(documentId)
        {
        }

        public Guid SegmentItemId { get; set; }

        public string NewName { get; set; }
    }
}
