namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    /// <summary>
    /// Applies the segments' styles to the assembling document.
    /// </summary>
    internal interface IStyleProcessor : IDocumentAssemblyProcessor
    {
    }
}
