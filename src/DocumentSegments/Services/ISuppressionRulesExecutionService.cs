/*
 * Runs suppression rules for a segment item in a document, returning a bool.
 */
using System;
using Data.DocumentSegments;

namespace DocumentSegments.Services
{
    public interface ISuppressionRulesExecutionService
    {
        bool Execute(Guid documentId, IRaSegmentItem segmentItem);
    }
}
