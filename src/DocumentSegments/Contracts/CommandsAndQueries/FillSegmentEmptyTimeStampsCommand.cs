/*
 * Carries only the document id, which the constructor hands to DocumentCommandBase, with no other
 * data.
 */
using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    public class FillSegmentEmptyTimeStampsCommand : DocumentCommandBase
    {
        public FillSegmentEmptyTimeStampsCommand(Guid documentId) : base(documentId)
        {
        }
    }
}
