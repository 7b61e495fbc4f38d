/*
 * Prints the segment currently open in the editor without touching the editor's own document.
 * Under the main busy state, it creates a separate RichEditDocumentServer and clones the current
 * segment's content into it. It then suppresses the data objects tied to non-printable tag anchors
 * in that copy and opens a print preview over the current editor. The preview is titled with the
 * segment's name from the hierarchy. The command is enabled only when a current document exists
 * and its IsDPMDocument is false.
 */
using Common.Commands;
using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit;
using DocumentSegments.Services.Hierarchy;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.Handlers;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;

using Data;
using Data.Interfaces;
using Services.Application.Contracts;
using Common;

namespace DocumentSegments.ViewModels.Commands
{
	/// <summary>
	/// Executes through _context.Invoke while the busy token is held.
	/// </summary>
	internal sealed class PrintCurrentSegmentCommand : BusyIndicativeCommand,
													   IPrintCurrentSegmentCommand
	{
		#region Fields
		private readonly IBusyService _busyService;
		private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IDocumentFactory _documentFactory;
		private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
		private readonly IDataObjectSuppressionService _dataObjectSuppressionService;
		private readonly IContext _context;
		#endregion

		#region Constructor

		public PrintCurrentSegmentCommand(
			IBusyService busyService,
			INewCurrentDocumentEditorService currentDocumentEditorService, 
			ICurrentDocumentService currentDocumentService,
			IDocumentFactory documentFactory,
			IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
			IDataObjectSuppressionService dataObjectSuppressionService,
			IContext context)
		{
			Ensure.That(busyService, nameof(busyService)).IsNotNull();
			Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();
			Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();
			Ensure.That(context, nameof(context)).IsNotNull();
			_busyService = busyService;
			_currentDocumentEditorService = currentDocumentEditorService;
			_currentDocumentService = currentDocumentService;
			_documentFactory = documentFactory;
			_findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
			_dataObjectSuppressionService = dataObjectSuppressionService;
			_context = context;
			InitializeDelegates(DoPrintCurrentSegment, CanPrintCurrentSegment);
		}

		#endregion

		#region Private methods

		private void DoPrintCurrentSegment()
		{
			using (_busyService.GetBusyStateToken("MainBusyState"))
			{
				// All server and document work runs inside _context.Invoke, and the busy token
				// stays held until Invoke returns.
				_context.Invoke(() =>
				{
                    RichEditDocumentServer documentServer = _documentFactory.CreateDocumentServer();
                    // This attaches the shared EditorHandlers handler so that document variable
                    // fields in the copy are calculated by the same code used for the editor.
                    documentServer.CalculateDocumentVariable += EditorHandlers.EditorOnCalculateDocumentVariable;
                    // The clone is the only document that is changed from here on; the current
                    // segment's NewContent is read but not altered.
                    _documentFactory.CloneDocument(_currentDocumentService.CurrentDocument.CurrentSegment.NewContent, documentServer.Document);

                    // Suppression runs after cloning and on the copy only, so data objects tied to
                    // non-printable anchors drop out of the printout but stay in the live editor.
                    _dataObjectSuppressionService.SuppressNonPrintableDataObjects(documentServer.Document, _currentDocumentService.CurrentDocument.TagAnchors.GetNonPrintableAnchors());

                    string documentTitle = GetDocumentTitle();

					// The same title is passed twice, as the two title arguments of the print
					// preview call.
					documentServer.ShowPrintPreviewDialog(_currentDocumentEditorService.CurrentDocumentEditor, documentTitle, documentTitle);
				});
			}
		}

		private string GetDocumentTitle()
		{
			// The hierarchy item is looked up by the current document id and the current segment
			// id, and only its Name is used.
			return _findSegmentHierarchyItemQueryHandler.Execute(
				new FindSegmentHierarchyItemQuery(
					_currentDocumentService.CurrentDocument.Id, 
					_currentDocumentService.CurrentDocument.CurrentSegment.SegmentId)).Name;
		}

		private bool CanPrintCurrentSegment()
		{
			// A null current document makes the comparison null == false, which is false, so the
			// command is disabled; a document with IsDPMDocument true is disabled as well.
			return _currentDocumentService.CurrentDocument?.IsDPMDocument == false;
		}

		#endregion
	}
}
