/*
 * Supplies the segment processors for a given segment type, so each type can get its own
 * processing.
 */
using System.Collections.Generic;
using Data.DocumentSegments;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    internal interface IDocumentAssemblySegmentProcessorFactory
    {
        IReadOnlyCollection<IDocumentAssemblySegmentProcessor> GetSegmentProcessors(SegmentType segmentType);
    }
}
