/*
 * Exposes the current Telerik RadRichTextBox to other services: its active document editor,
 * commands, focus and layout calls. The setter takes an IDocumentEditor but casts it to
 * RadRichTextBox, so any other editor type fails with an InvalidCastException. The getter returns
 * that control's ActiveDocumentEditor, not the object that was assigned.
 */
using System.Windows;
using Common;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;

namespace Services.CurrentDocument
{
    internal sealed class CurrentDocumentEditorService : ICurrentDocumentEditorService
    {
        private readonly IContext _context;

        private RadRichTextBox _editor;

        public CurrentDocumentEditorService(IContext context)
            => _context = context;

        public IDocumentEditor CurrentDocumentEditor
        {
            get => _editor?.ActiveDocumentEditor;
            set => _editor = (RadRichTextBox)value;
        }

        public bool ShowComments
        {
            get
            {
                bool showComments = false;
                // The value is read inside _context.Invoke and copied out through the captured
                // local. It is false when no editor has been set.
                _context.Invoke(() => showComments = _editor?.ShowComments ?? false);
                return showComments;
            }
        }

        public bool ShowAllFieldCodes { get; set; }

        /// <summary>
        /// Lets callers choose how fields render from the single ShowAllFieldCodes flag.
        /// </summary>
        public FieldDisplayMode FieldDisplayMode
            => ShowAllFieldCodes ? FieldDisplayMode.Code : FieldDisplayMode.Result;

        public RichTextBoxCommands Commands => _editor.Commands;

        public void Focus() => _editor.Focus();

        public void InvalidateEditorLayout() => _editor.InvalidateEditorLayout();

        public void InvalidateVisual() => ((UIElement)_editor).InvalidateVisual();

        public void UpdateEditorLayout() => _editor.UpdateEditorLayout();
    }
}
