/*
 * Command for creating a folder, adding only the folder type, set after construction, to the
 * shared creation fields.
 */
using System;
using Data.DocumentSegments;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class AddNewSegmentFolderCommand : AddNewSegmentItemCommandBase
    {
        public SegmentFolderType SegmentFolderType { get; set; }

        public AddNewSegmentFolderCommand(Guid documentId)
            : base(documentId)
        {
        }
    }
}
