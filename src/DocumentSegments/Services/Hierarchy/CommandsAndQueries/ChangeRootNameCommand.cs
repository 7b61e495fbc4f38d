/*
 * Command for renaming the root of a document's segment hierarchy; the new name is set after
 * construction.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    public class ChangeRootNameCommand : DocumentCommandBase
    {
        public ChangeRootNameCommand(Guid documentId)
            : base(documentId)
        {
        }

        public string NewName { get; set; }
    }
}
