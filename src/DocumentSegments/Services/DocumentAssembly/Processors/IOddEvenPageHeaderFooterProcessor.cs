namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    /// <summary>
    /// Sets whether the assembling document has different odd and even page headers and footers.
    /// </summary>
    internal interface IOddEvenPageHeaderFooterProcessor : IDocumentAssemblyProcessor
    {
    }
}
