namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    /// <summary>
    /// Removes the data tag annotation ranges from the assembled document.
    /// </summary>
    internal interface IDataTagAnnotationRangesRemovePostprocessor : IDocumentAssemblyPostprocessor
    {
    }
}
