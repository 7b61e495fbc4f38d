namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    /// <summary>
    /// Removes the suppressed content from the assembled document.
    /// </summary>
    internal interface IContentSuppressionPostprocessor : IDocumentAssemblyPostprocessor
    {
    }
}
