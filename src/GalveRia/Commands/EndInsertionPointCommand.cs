/*
 * Adds a space near the end of the caret's paragraph and moves the caret after it. Execute picks a
 * case from the paragraph's inline count and the shape of its inlines, edits the inlines, and
 * refreshes the editor layout. It then moves the caret and returns focus to the editor. An empty
 * paragraph returns at once, with no change and no focus call.
 */
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using Data;
using EnsureThat;
using Prism.Logging;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.UI;

namespace GalveRia.Commands
{
    public class EndInsertionPointCommand : Common.ViewModelInfrastructure.Command
    {
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
        private readonly IDocumentEditorTypeService _documentEditorTypeService;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly ILoggerFacade _logger;

        public EndInsertionPointCommand(ICurrentDocumentEditorService currentDocumentEditorService, IDocumentEditorTypeService documentEditorTypeService, IDocumentEditorState documentEditorState, ILoggerFacade logger)
        {
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(documentEditorTypeService, nameof(documentEditorTypeService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _currentDocumentEditorService = currentDocumentEditorService;
            _documentEditorTypeService = documentEditorTypeService;
            _documentEditorState = documentEditorState;
            _logger = logger;
        }

        /// <summary>
        /// Disabled when the current segment is not editable, and in the table and footer editors.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return _documentEditorState.IsCurrentSegmentEditable &&
                   _documentEditorTypeService.EditorType != DocumentEditorType.TableEditor &&
                    _documentEditorTypeService.EditorType != DocumentEditorType.FooterEditor;
        }

        public override void Execute(object parameter)
        {
            _logger.Info("Add end insertion point space.");

            var caretParagraph = _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.GetCurrentParagraphBox().AssociatedParagraph;
            var inlineCount = caretParagraph.Inlines.Count;

            if (inlineCount <= 0)
            {
                return;
            }

            // A lone inline with empty text that lays out as a formatting symbol gets a new space
            // span inserted before it, and the caret is then placed on that symbol, after the
            // space.
            if (inlineCount == 1)
            {
                if (caretParagraph.Inlines.First.FirstLayoutBox.IsFormattingSymbol && string.IsNullOrEmpty(((Span) caretParagraph.Inlines.First).Text))
                {
                    caretParagraph.Inlines.AddBefore(caretParagraph.Inlines.Last, new Span(" "));
                    // Layout is refreshed before the caret move, because the move reads the
                    // inlines' layout boxes.
                    _currentDocumentEditorService.UpdateEditorLayout();
                    _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.MoveToInline(caretParagraph.Inlines.Last.FirstLayoutBox as InlineLayoutBox);
                }
                else
                {
                    // Otherwise a space is appended to the lone span's text, or, if the lone
                    // inline is not a span, a space span is added after it, and the caret goes to
                    // the line end.
                    var firstSpan = caretParagraph.Inlines.First as Span;
                    if (firstSpan != null)
                    {
                        firstSpan.Text += " ";
                    }
                    else
                    {
                        caretParagraph.Inlines.Add(new Span(" "));
                    }
                    _currentDocumentEditorService.UpdateEditorLayout();
                    _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.MoveToCurrentLineEnd();
                }
            }
            else
            {
                // With exactly two inlines led by a data tag range start, the space is appended to
                // the second inline's text instead of being inserted, so no new span lands
                // directly after the range start.
                if (inlineCount == 2 && caretParagraph.Inlines.First.GetType() == typeof(DataTagAnnotationRangeStart))
                {
                    ((Span) caretParagraph.Inlines.Last).Text += " ";
                    _currentDocumentEditorService.UpdateEditorLayout();
                    _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.MoveToCurrentLineEnd();
                }
                else
                {
                    // In every other multi-inline case the space span goes before the last inline
                    // and the caret onto that last inline; ElementAt(Count - 1) picks the same
                    // inline as Last.
                    caretParagraph.Inlines.AddBefore(caretParagraph.Inlines.Last, new Span(" "));
                    _currentDocumentEditorService.UpdateEditorLayout();
                    _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.MoveToInline(caretParagraph.Inlines.ElementAt(caretParagraph.Inlines.Count - 1).FirstLayoutBox as InlineLayoutBox);
                }
            }

            _currentDocumentEditorService.Focus();
        }
    }
}
