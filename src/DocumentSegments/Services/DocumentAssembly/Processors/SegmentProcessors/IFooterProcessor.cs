namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    /// <summary>
    /// Applies a segment's footers to its section.
    /// </summary>
    internal interface IFooterProcessor : IDocumentAssemblySegmentProcessor
    {
    }
}
