namespace Services.Presentation.Contracts
{
    /// <summary>
    /// Implemented by various view models that are sensitive to what
    /// mode the document editor is operating in.
    /// </summary>
    public interface IDocumentEditorStateAware
    {
        /// <summary>
        /// The document editor state.
        /// </summary>
        IDocumentEditorState DocumentEditorState { get; }
    }
}
