namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    /// <summary>
    /// Updates the fields of the assembled document.
    /// </summary>
    internal interface IDocumentFieldsUpdatePostprocessor : IDocumentAssemblyPostprocessor
    {
    }
}
