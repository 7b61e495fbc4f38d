namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    /// <summary>
    /// Applies the document properties to the assembling document.
    /// </summary>
    internal interface IDocumentPropertiesProcessor : IDocumentAssemblyProcessor
    {
    }
}
