/*
 * Inserts one space at the start of the caret's paragraph and leaves the caret there, giving an
 * insertion point before the paragraph's first inline. CanExecute allows this only in an editable
 * segment and outside the tables and entity editor views. Execute edits the paragraph model
 * directly and refreshes the editor layout before it moves the caret, because the caret is placed
 * through a layout box.
 */
using System.Linq;

using EnsureThat;

using Prism.Logging;

using Common.Extensions;
using Common.ViewModelInfrastructure;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;

using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.UI;

using Paragraph = Telerik.Windows.Documents.Model.Paragraph;

namespace GalveRia.Commands
{
	public class BeginningInsertionPointCommand : Command
	{
		#region Fields

		private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
		private readonly IDocumentEditorTypeService _documentEditorTypeService;
		private readonly IDocumentEditorState _documentEditorState;
		private readonly ILoggerFacade _logger;

		#endregion Fields

		#region Constructor

		public BeginningInsertionPointCommand(
			ICurrentDocumentEditorService currentDocumentEditorService,
			IDocumentEditorTypeService documentEditorTypeService,
			IDocumentEditorState documentEditorState,
			ILoggerFacade logger)
		{
			Ensure.That(currentDocumentEditorService, "currentDocumentEditorService").IsNotNull();
			Ensure.That(documentEditorTypeService, "documentEditorTypeService").IsNotNull();
			Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
			Ensure.That(logger, "logger").IsNotNull();

			_currentDocumentEditorService = currentDocumentEditorService;
			_documentEditorTypeService = documentEditorTypeService;
			_documentEditorState = documentEditorState;
			_logger = logger;
		}

		#endregion Constructor

		#region Public Methods

		public override bool CanExecute(object parameter)
		{
			// TablesView and EntityView are both excluded; any other editor type is allowed while
			// the segment is editable.
			return _documentEditorState.IsCurrentSegmentEditable && _documentEditorTypeService.EditorType != DocumentEditorType.TablesView && _documentEditorTypeService.EditorType != DocumentEditorType.EntityView;
		}

		public override void Execute(object parameter)
		{
			_logger.Info("Add beginning insertion point space.");
			var caretParagraph = _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.GetCurrentParagraphBox().AssociatedParagraph;
			// An empty paragraph has no first inline to insert before, so the command does
			// nothing.
			if (!caretParagraph.Inlines.Any())
			{
				return;
			}
			// The space is added as its own Span ahead of the first inline, so the existing first
			// inline is not modified.
			caretParagraph.Inlines.AddBefore(caretParagraph.Inlines.First, new Span(" "));
			// Layout is refreshed first so that the new span's FirstLayoutBox reflects the
			// inserted text before the caret is moved onto it.
			_currentDocumentEditorService.UpdateEditorLayout();
			// The caret goes to offset 0 of the new span and is then moved to the start of the
			// word there.
			_currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.MoveToInline(caretParagraph.Inlines.First.FirstLayoutBox as InlineLayoutBox, 0);
			_currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.MoveToCurrentWordStart();
		}

		#endregion Public Methods
	}
}
