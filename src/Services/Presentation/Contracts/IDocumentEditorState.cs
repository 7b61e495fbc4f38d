using System.ComponentModel;

namespace Services.Presentation.Contracts
{
    /// <summary>
    /// Editor state that can be observed. Listeners are notified through PropertyChanged when a
    /// value changes.
    /// </summary>
    public interface IDocumentEditorState : INotifyPropertyChanged
    {
        /// <summary>
        /// The mode the document editor is in.
        /// </summary>
        DocumentEditorMode EditorMode { get; }

        /// <summary>
        /// The page layout control of the currently selected document.
        /// </summary>
        PageLayoutControl PageLayoutControl { get; }

        /// <summary>
        /// Indicates if editing of the current document segment is allowed. 
        /// </summary>
        bool IsCurrentSegmentEditable { get; }

        /// <summary>
        /// Indicates if the current document is linked to a template.
        /// </summary>
        bool IsCurrentDocumentLinkedToTemplate { get; }
    }
}
