/*
 * Supplies the collection of postprocessors to run on an assembled document.
 */
using System.Collections.Generic;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal interface IDocumentAssemblyPostprocessorFactory
    {
        IReadOnlyCollection<IDocumentAssemblyPostprocessor> GetDocumentAssemblyPostprocessors();
    }
}
