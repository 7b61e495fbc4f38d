/*
 * Holds the editor mode and page-layout permissions for the current document and raises
 * property-change notifications when they change. Both setters are private, so other code changes
 * state only through SetDocumentEditorMode and SetPageLayoutControl on the internal interface. The
 * two editability flags are computed from EditorMode rather than stored, so a mode change must
 * also announce them.
 */
namespace Services.Presentation.DocumentEditorState
{
    using Common.ViewModelInfrastructure;
    using Contracts;

    internal sealed class DocumentEditorState : NotifyPropertyChanged, IDocumentEditorStateInternal
    {
        private DocumentEditorMode _editorMode;
        private Contracts.PageLayoutControl _pageLayoutControl;

        public DocumentEditorMode EditorMode
        {
            get => _editorMode;
            private set
            {
                // When SetValue reports no change, the derived-flag notifications are skipped, so
                // setting the same mode twice raises nothing.
                if (!SetValue(ref _editorMode, value))
                {
                    return;
                }

                // These properties have no setters, so these calls are the only way their
                // listeners learn of a new value.
                OnPropertyChanged(nameof(IsCurrentSegmentEditable));
                OnPropertyChanged(nameof(IsCurrentDocumentLinkedToTemplate));
            }
        }

        public Contracts.PageLayoutControl PageLayoutControl
        {
            get => _pageLayoutControl;
            private set => SetValue(ref _pageLayoutControl, value);
        }

        public bool IsCurrentSegmentEditable
            => EditorMode == DocumentEditorMode.Editable ||
               EditorMode == DocumentEditorMode.EditableLinkedToTemplate;

        /// <summary>
        /// ReadOnly also counts as linked, so a ReadOnly document is linked to a template but not
        /// editable, while EditableLinkedToTemplate is both.
        /// </summary>
        public bool IsCurrentDocumentLinkedToTemplate
            => EditorMode == DocumentEditorMode.EditableLinkedToTemplate ||
               EditorMode == DocumentEditorMode.ReadOnly;

        public void SetDocumentEditorMode(DocumentEditorMode documentEditorMode)
        {
            EditorMode = documentEditorMode;
        }

        public void SetPageLayoutControl(Contracts.PageLayoutControl pageLayoutControl)
        {
            PageLayoutControl = pageLayoutControl;
        }
    }
}
