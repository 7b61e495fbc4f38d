namespace Services.Presentation.Contracts
{
    /// <summary>
    /// The various modes the document editor
    /// can be in.
    /// </summary>
    public enum DocumentEditorMode
    {
        /// <summary>
        /// There is no document in the editor.
        /// </summary>
        NoDocument,

        /// <summary>
        /// The document is able to be edited.
        /// </summary>
        Editable,

        /// <summary>
        /// The document is able to be edited,
        /// but is also linked to a template.
        /// </summary>
        EditableLinkedToTemplate,

        /// <summary>
        /// The document is read-only and not able
        /// to be edited.
        /// </summary>
        ReadOnly
    }
}
