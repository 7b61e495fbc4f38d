/*
 * Imports a Word file chosen by the user as the content of a new segment placed under the selected
 * container in the segment tree. The command asks for a path, loads the file on a background
 * thread while the main busy state is shown, then hands the content to the create-segment dialog
 * through CreateNewSegment from CreateNewSegmentCommandBase. The dialog starts with a name taken
 * from the file, the Section type, and header and footer link flags worked out from the imported
 * document's first section against the current document. When a segment is created, the callback
 * raises a SegmentImportedEvent with its id, and any failure along the way is shown to the user
 * and logged.
 */
using System;
using System.Threading.Tasks;
using DevExpress.XtraRichEdit.API.Native;
using DocumentSegments.Contracts.Events;
using Common.Events;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Services;
using EnsureThat;
using FluentValidation;
using Prism.Events;
using DocumentSegments.ViewModels.Interaction;
using System.IO;
using System.Linq;
using DocumentSegments.Properties;
using Services.Contracts;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;
using Services.Presentation.Contracts;
using Common.Commands;
using Prism.Logging;

namespace DocumentSegments.ViewModels.Commands
{
	internal sealed class AddNewSegmentFromWordCommand : CreateNewSegmentCommandBase,
														 IAddNewSegmentFromWordCommand
	{
		#region Fields

		private readonly IDocumentEditorState _documentEditorState;
		private readonly IPathSelectionService _pathSelectionService;
		private readonly IFileService _fileService;
		private readonly IHeaderFooterService _headerFooterService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IBusyService _busyService;
		private readonly global::Services.Application.Contracts.MessageService.IMessageService _messageService;
		private readonly ILoggerFacade _logger;

		#endregion

		#region Constructor

		public AddNewSegmentFromWordCommand(
			IRaSegmentHierarchyTreeViewModel treeViewModel,
			IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService,
			IEventAggregator eventAggregator,
			Func<IRaSegmentItemContainerViewModel, ICreateNewSegmentDialogViewModel> createNewSegmentDialogViewModelFactory,
			IDocumentEditorState documentEditorState,
			IPathSelectionService pathSelectionService,
			IFileService fileService,
			IHeaderFooterService headerFooterService,
			ICurrentDocumentService currentDocumentService,
			IBusyService busyService,
			global::Services.Application.Contracts.MessageService.IMessageService messageService,
			ILoggerFacade logger)
			: base(treeViewModel, segmentItemOrderUpdateService, eventAggregator, createNewSegmentDialogViewModelFactory)
		{
			Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
			Ensure.That(pathSelectionService, nameof(pathSelectionService)).IsNotNull();
			Ensure.That(fileService, nameof(fileService)).IsNotNull();
			Ensure.That(headerFooterService, nameof(headerFooterService)).IsNotNull();
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(busyService, nameof(busyService)).IsNotNull();
			Ensure.That(messageService, nameof(messageService)).IsNotNull();
			Ensure.That(logger, nameof(logger)).IsNotNull();

			_documentEditorState = documentEditorState;
			_pathSelectionService = pathSelectionService;
			_fileService = fileService;
			_headerFooterService = headerFooterService;
			_currentDocumentService = currentDocumentService;
			_busyService = busyService;
			_messageService = messageService;
			_logger = logger;

			// The container check in CanAddSegmentFromWord is what makes the cast of SelectedItem
			// in DoAddSegmentFromWord line up with the selection type.
			InitializeDelegates(DoAddSegmentFromWord, CanAddSegmentFromWord);
		}

		#endregion

		#region Private methods

		private async void DoAddSegmentFromWord(object _)
		{
			string path = _pathSelectionService.TryGetOpenPath(global::Services.Application.Contracts.PathFilter.WordFile);

			// A null, empty or whitespace result counts as no selection, so the command ends
			// before anything is imported or any busy state is shown.
			if (string.IsNullOrWhiteSpace(path))
			{
				return;
			}

			// The catch also covers errors thrown after the await; without it, an exception in
			// this async void method would be rethrown on the synchronization context instead of
			// reaching the user as a message.
			try
			{
				Document segmentContent = await ImportWordDocument(path);

				// RaiseSegmentImportedEvent is passed as the callback that receives the new
				// segment's id once the segment has been created.
				CreateNewSegment(
					(IRaSegmentItemContainerViewModel)TreeViewModel.SegmentItemSelector.SelectedItem,
					GetCreateNewSegmentDialogInteractionParams(segmentContent, path),
					RaiseSegmentImportedEvent);
			}
			catch (Exception exception)
			{
				_messageService.ShowError(Resources.AddNewSegmentFromWordCommandErrorMessage);
				_logger.Error($"An error occurred while inserting a new segment with contents from a Word document: {exception}");
			}
		}
		private bool CanAddSegmentFromWord(object _)
		{
			return _documentEditorState.EditorMode == DocumentEditorMode.Editable
				&& TreeViewModel.SegmentItemSelector.SelectedItem is IRaSegmentItemContainerViewModel;
		}

		private async Task<Document> ImportWordDocument(string path)
		{
			// The await sits inside the using, so the busy token is released only after the import
			// has completed or failed.
			using (_busyService.GetBusyStateToken("MainBusyState"))
			{
				// Task.Run moves the file import off the calling thread; its result or exception
				// comes back through the await.
				return await Task.Run(
					() =>
					{
						return _fileService.Import(path, SupportedFileType.WordDocX);
					});
			}
		}

		private CreateNewSegmentDialogInteractionParams GetCreateNewSegmentDialogInteractionParams(
			Document segmentContent,
			string path)
		{
			// For example, a path ending in "Intro.docx" gives the default name "Intro".
			string defaultName = Path.GetFileNameWithoutExtension(path);
			const SegmentType defaultSegmentType = SegmentType.Section;
			bool setHeaderLinkEnabled = HasLinkToPreviousSectionHeader(segmentContent);
			bool setFooterLinkEnabled = HasLinkToPreviousSectionFooter(segmentContent);

			return new CreateNewSegmentDialogInteractionParams(
				segmentContent,
				defaultName,
				defaultSegmentType,
				setHeaderLinkEnabled,
				setFooterLinkEnabled);
		}

		/// <summary>
		/// First() throws InvalidOperationException when the imported document has no sections, and
		/// that exception is reported by the catch in DoAddSegmentFromWord.
		/// </summary>
		private bool HasLinkToPreviousSectionHeader(Document segmentContent)
		{
			return _headerFooterService.HasLinkToPreviousSectionHeader(
				_currentDocumentService.CurrentDocument,
				segmentContent.Sections.First(),
				segmentContent);
		}

		private bool HasLinkToPreviousSectionFooter(Document segmentContent)
		{
			return _headerFooterService.HasLinkToPreviousSectionFooter(
				_currentDocumentService.CurrentDocument,
				segmentContent.Sections.First(),
				segmentContent);
		}

		/// <summary>
		/// The event is raised synchronously, so the returned task is already complete and only
		/// fits the callback signature CreateNewSegment expects.
		/// </summary>
		private static Task RaiseSegmentImportedEvent(Guid segmentId)
		{
			DomainEvents.Raise(new SegmentImportedEvent(segmentId));
			return Task.CompletedTask;
		}

		#endregion
	}
}
