/*
 * Supplies the collection of processors used during document assembly.
 */
using System.Collections.Generic;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal interface IDocumentAssemblyProcessorFactory
    {
        IReadOnlyCollection<IDocumentAssemblyProcessor> GetDocumentAssemblyProcessors();
    }
}
