namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    /// <summary>
    /// Updates the tables of contents in a segment's section.
    /// </summary>
    internal interface ITableOfContentsProcessor : IDocumentAssemblySegmentProcessor
    {
    }
}
