namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    /// <summary>
    /// Updates the display values of the tags in the assembled document.
    /// </summary>
    internal interface ITagsUpdatePostprocessor : IDocumentAssemblyPostprocessor
    {
    }
}
