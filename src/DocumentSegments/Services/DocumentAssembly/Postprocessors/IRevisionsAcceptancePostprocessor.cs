namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    /// <summary>
    /// Accepts the tracked revisions of the assembled document.
    /// </summary>
    internal interface IRevisionsAcceptancePostprocessor : IDocumentAssemblyPostprocessor
    {
    }
}
