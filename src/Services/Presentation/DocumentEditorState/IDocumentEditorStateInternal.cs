/*
 * Adds change notification and the two state setters to the public editor-state contract.
 */
namespace Services.Presentation.DocumentEditorState
{
    using System.ComponentModel;
    using Contracts;

    internal interface IDocumentEditorStateInternal : IDocumentEditorState, INotifyPropertyChanged
    {
        void SetDocumentEditorMode(DocumentEditorMode documentEditorMode);

        void SetPageLayoutControl(Contracts.PageLayoutControl pageLayoutControl);
    }
}
