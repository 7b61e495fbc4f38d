/*
 * Inserts a field-based table of contents at the caret of the current rich-text document editor,
 * as an async relay command. It is enabled only while the current segment is editable and the
 * editor's selection is suitable.
 */
namespace GalveRia.Commands
{
	using GalveRia.Commands.Contracts;
	using Common;
	using Common.Commands;
	using Common.DevExpressExtensions;
	using Common.Extensions;
	using DevExpress.XtraRichEdit.API.Native;
	using EnsureThat;
	using Prism.Logging;
	using Services.Contracts.CurrentDocument;
	using Services.Presentation.Contracts;

	internal sealed class FieldBasedTOCCommand : AsyncRelayCommand, IFieldBasedTOCCommand
	{
		private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
		private readonly IDocumentEditorState _documentEditorState;
		private readonly ILoggerFacade _logger;

		public FieldBasedTOCCommand(
			INewCurrentDocumentEditorService newCurrentDocumentEditorService,
			IDocumentEditorState documentEditorState,
			ILoggerFacade logger)
		{
			Ensure.That(newCurrentDocumentEditorService, "newCurrentDocumentEditorService").IsNotNull();
			Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
			Ensure.That(logger, "logger").IsNotNull();
			this._newCurrentDocumentEditorService = newCurrentDocumentEditorService;
			this._documentEditorState = documentEditorState;
			this._logger = logger;

			// Registers the insert action and its enable check with the base command.
			this.InitializeDelegates(this.DoInsertTocCommand, this.CanInsertTocCommand);
		}

		private void DoInsertTocCommand()
		{
			this._logger.Info("Insert Field-based TOC.");

			Document document = this._newCurrentDocumentEditorService.CurrentDocumentEditor.Document;
			// The field code follows the Word TOC syntax: \h makes entries hyperlinks, \l 1-9
			// takes entry levels 1 to 9, and \f Default takes entries with the identifier Default.
			Field tocField = document.Fields.Create(document.CaretPosition, @"TOC \h \l 1-9 \f Default");
			tocField.ShowCodes = false;
			// With codes hidden, Update computes and shows the table's entries in place of the
			// field code.
			tocField.Update();
		}

		private bool CanInsertTocCommand()
		{
			return
				this._documentEditorState.IsCurrentSegmentEditable &&
				this._newCurrentDocumentEditorService.CurrentDocumentEditor.IsSuitableSelection();
		}
	}
}
