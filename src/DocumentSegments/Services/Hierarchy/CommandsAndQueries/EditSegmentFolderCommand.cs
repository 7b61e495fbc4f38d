/*
 * Command for editing a folder; it adds only the folder type to the shared edit fields.
 */
using System;
using Data.DocumentSegments;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class EditSegmentFolderCommand : EditSegmentItemCommandBase
    {
        public EditSegmentFolderCommand(Guid documentId)
            : base(documentId)
        {
        }

        public SegmentFolderType SegmentFolderType { get; set; }
    }
}
