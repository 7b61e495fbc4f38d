namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    /// <summary>
    /// Applies a segment's page numbering to its section.
    /// </summary>
    internal interface IPageNumbersProcessor : IDocumentAssemblySegmentProcessor
    {
    }
}
