namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    /// <summary>
    /// Applies a segment's headers to its section.
    /// </summary>
    internal interface IHeaderProcessor : IDocumentAssemblySegmentProcessor
    {
    }
}
