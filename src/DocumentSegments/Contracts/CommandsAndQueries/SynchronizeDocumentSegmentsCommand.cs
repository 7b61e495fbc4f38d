/*
 * Command naming two documents: the target document id goes to DocumentCommandBase, while
 * SourceDocumentId is kept here as a read-only property.
 */
using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    public class SynchronizeDocumentSegmentsCommand : DocumentCommandBase
    {
        public SynchronizeDocumentSegmentsCommand(Guid documentId, Guid sourceDocumentId) : base(documentId)
        {
            SourceDocumentId = sourceDocumentId;
        }

        public Guid SourceDocumentId { get; }
    }
}
