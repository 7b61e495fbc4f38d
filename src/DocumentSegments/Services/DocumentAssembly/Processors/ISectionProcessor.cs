namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    /// <summary>
    /// Adds each permitted segment's content to the assembling document as a section.
    /// </summary>
    internal interface ISectionProcessor : IDocumentAssemblyProcessor
    {
    }
}
