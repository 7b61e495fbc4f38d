/*
 * Runs automatic tagging over the description-column selections in tables of the current segment's
 * new content, as an asynchronous command. The command is enabled only when there is a current
 * document, the segment is editable, a taxonomy is loaded, a description column is selected, and
 * the selected section does not turn auto-tagging off. On execution it holds a busy token and asks
 * the table tagging helper for the selection ranges and the node contexts matched to them. It may
 * stop after a mapping warning; otherwise it tags each matched range, grouped by table, and then
 * selects the bookmarks found in the tagged rows.
 */
using prism = Prism.Logging;

using GalveRia.Commands.Contracts;
using DevExpress.XtraRichEdit.API.Native;
using Common.Commands;
using Common.Extensions;
using Data.Enums;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace GalveRia.Commands.Tagging
{
	internal sealed class AutoTagTableContentCommand : AsyncRelayCommand, IAutoTagTableContentCommand
	{
		#region Fields

		private readonly prism::ILoggerFacade _logger;
		private readonly TaxonomyViewModel _tvm;
		private readonly Services.Presentation.Contracts.IDocumentEditorState _documentEditorState;
		private readonly global::Tagging.Contracts.TaxonomyExtension.ICurrentlyTaggingStateService _currentlyTaggingStateService;
		private readonly global::Tagging.Contracts.TaxonomyExtension.ICoreToExtensionTaxonomyNodeMappingService _coreToExtensionTaxonomyNodeMappingService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ITagSelectionCommand _tagSelectionCommand;
		private readonly global::Tagging.Contracts.IAutomaticTableTaggingHelper _automaticTableTaggingHelper;
		private readonly global::Tagging.Contracts.TaxonomyExtension.IAutoTagPaneStateService _autoTagPaneStateService;
		private readonly Services.Application.Contracts.MessageService.IMessageService _messageService;
		private readonly Services.Application.Contracts.IBusyService _busyService;

		#endregion

		#region Constructor

		public AutoTagTableContentCommand(
			prism.ILoggerFacade logger,
			TaxonomyViewModel tvm,
			Services.Presentation.Contracts.IDocumentEditorState documentEditorState,
			global::Tagging.Contracts.TaxonomyExtension.ICurrentlyTaggingStateService currentlyTaggingStateService,
			global::Tagging.Contracts.TaxonomyExtension.ICoreToExtensionTaxonomyNodeMappingService coreToExtensionTaxonomyNodeMappingService,
			ICurrentDocumentService currentDocumentService,
			ITagSelectionCommand tagSelectionCommand,
			global::Tagging.Contracts.IAutomaticTableTaggingHelper automaticTableTaggingHelper,
			global::Tagging.Contracts.TaxonomyExtension.IAutoTagPaneStateService autoTagPaneStateService,
			Services.Application.Contracts.MessageService.IMessageService messageService,
			Services.Application.Contracts.IBusyService busyService)
		{
			_logger = logger;
			_tvm = tvm;
			_documentEditorState = documentEditorState;
			_currentlyTaggingStateService = currentlyTaggingStateService;
			_coreToExtensionTaxonomyNodeMappingService = coreToExtensionTaxonomyNodeMappingService;
			_currentDocumentService = currentDocumentService;
			_tagSelectionCommand = tagSelectionCommand;
			_automaticTableTaggingHelper = automaticTableTaggingHelper;
			_messageService = messageService;
			_busyService = busyService;
			_autoTagPaneStateService = autoTagPaneStateService;
			this.InitializeAsyncDelegates(DoAutoTagTableContentAsync, CanAutoTagTableContent);
		}

		#endregion

		#region Methods

		private async Task DoAutoTagTableContentAsync()
		{
			// Read before the try so that both the catch and the finally can clear its selections
			// and end its update.
			var document = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
			try
			{
				using (var busyStateToken = _busyService.GetBusyStateToken("MainBusyState"))
				{
					// Paired with EndUpdate in the finally, so the document leaves update mode
					// even when tagging throws.
					document.BeginUpdate();

					var allSelectionRanges = _automaticTableTaggingHelper.GetDescriptionColumnSelectionRanges();
					// The progress message starts at 0 only when there is something to process;
					// AutoTagSelectedTables then raises it as each range is tagged.
					if (allSelectionRanges.IsNotEmpty())
					{
						busyStateToken.State.Message = string.Format(
							GalveRia.Properties.Resources.AutoTagTableContentCommandBusyProgressMessage, 0);
					}

					// Each context pairs a range with a taxonomy node; AutoTagSelectedTables finds
					// a range's context by Range equality.
					var autoTagNodeContexts = _automaticTableTaggingHelper.GetAutoTagNodeContexts(
						_tvm.CurrentTaxonomy,
						_autoTagPaneStateService.Rows,
						allSelectionRanges);

					if (ShouldContinueAutoTagOperation(autoTagNodeContexts))
					{
						await AutoTagSelectedTables(document, allSelectionRanges, autoTagNodeContexts, busyStateToken);

						// When no contexts were found, AutoTagSelectedTables matched nothing, so
						// an error is shown instead of selecting tags.
						if (autoTagNodeContexts.IsNotEmpty())
						{
							SelectAllAddedTags(document, allSelectionRanges);

							// Waits 100 ms while still inside the busy scope, so the busy state is
							// disposed only after the delay.
							await Task.Delay(100);
						}
						else
						{
							_messageService.ShowError(GalveRia.Properties.Resources.AutoTagTableContentUnableToFindUniqueTagsErrorMessage);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are not rethrown; only the message is logged, and any selection left
				// over from a partially processed row is dropped.
				document.Selections.Clear();

				_logger.Error("Exception during AutoTag Table Content \n" + "Message: " + ex.Message);
			}
			finally
			{
				// Clears the helper's shared context so that nothing from this run carries into
				// the next one.
				_automaticTableTaggingHelper.AutoTagNodeContext = null;
				document.EndUpdate();
			}
		}

		private bool CanAutoTagTableContent()
		{
			// The section rule passes when no section code is selected, when ExtensionTaxonomy is
			// null (?. gives null, and null != true is true), or when the code is not in the
			// disabled list; for example, "A" with disabled list {"A"} gives false.
			return _currentDocumentService.CurrentDocument != null && _documentEditorState.IsCurrentSegmentEditable
				&& _tvm.TaxonomyLoaded && _automaticTableTaggingHelper.IsDescriptionColumnSelected()
				&& (string.IsNullOrWhiteSpace(_currentlyTaggingStateService.SelectedSectionCode)
					|| _tvm.CurrentTaxonomy.ExtensionTaxonomy?.ExtensionSectionCodesWithDisabledAutoTagging
							.Contains(_currentlyTaggingStateService.SelectedSectionCode) != true);
		}

		/// <summary>
		/// Returns true when extensions are unsupported or the list is empty; otherwise the warning
		/// answer for the first node that cannot be mapped decides, and later contexts are not
		/// checked.
		/// </summary>
		private bool ShouldContinueAutoTagOperation(IEnumerable<global::Tagging.Contracts.AutoTagNodeContext> autoTagNodeContexts)
		{
			if (_tvm.CurrentTaxonomy.IsTaxonomyExtensionSupported)
			{
				foreach (var autoTagNodeContext in autoTagNodeContexts)
				{
					if (_coreToExtensionTaxonomyNodeMappingService.CanCoreNodeBeMappedToCurrentSection(
						_tvm.CurrentTaxonomy, autoTagNodeContext.TaxonomyNode))
					{
						continue;
					}
					return _coreToExtensionTaxonomyNodeMappingService.ShouldContinueTagOperationAfterWarningMessage(
						autoTagNodeContext.TaxonomyNode, TaggingOperation.AutoTag);
				}
			}

			return true;
		}

		/// <summary>
		/// Ranges with no matching context are skipped and not counted, but the progress
		/// denominator still includes them; for example, 4 ranges with 3 matched end at 0.75.
		/// </summary>
		private async Task AutoTagSelectedTables(
			SubDocument document, IReadOnlyCollection<DocumentRange> allSelectionRanges,
			IReadOnlyCollection<global::Tagging.Contracts.AutoTagNodeContext> autoTagNodeContexts,
			Services.Application.Contracts.BusyStateToken busyStateToken)
		{
			var processedSelectionRanges = 0;
			var selectionRangesWithTable = allSelectionRanges.Select(
				sr => (selectionRange: sr, table: document.Tables.GetTableCell(sr.Start).Table));
			var selectionRangesGroupedByReferenceToTable = selectionRangesWithTable.GroupBy(x => x.table);

			foreach (var group in selectionRangesGroupedByReferenceToTable)
			{
				var table = group.Key;
				table.BeginUpdate();

				foreach (var selectionRange in group.Select(x => x.selectionRange))
				{
					// When several contexts share this range, the first one is used.
					if (autoTagNodeContexts.TryFirst(c => c.Range == selectionRange).Match(out var context))
					{
						_automaticTableTaggingHelper.SelectTableRow(context, selectionRange);
						await _tagSelectionCommand.ExecuteAsync(TaggingOperation.AutoTag);
						// The pre-increment makes the first tagged range report 1/Count, not 0.
						busyStateToken.State.Message = string.Format(
							GalveRia.Properties.Resources.AutoTagTableContentCommandBusyProgressMessage,
							(double)++processedSelectionRanges / allSelectionRanges.Count);
					}
				}

				table.EndUpdate();
			}
		}

		/// <summary>
		/// Collects the bookmark ranges inside each row that holds a range's start; if none are
		/// found, the document is left with no selection.
		/// </summary>
		private static void SelectAllAddedTags(Document document, IEnumerable<DocumentRange> selectionRanges)
		{
			document.Selections.Clear();
			var bookmarks = selectionRanges.Select(r => document.Tables.GetTableCell(r.Start).Row)
				.SelectMany(r => document.Bookmarks.Get(r.Range)).Select(b => b.Range).ToList();

			if (!bookmarks.Any())
			{
				return;
			}

			document.Selections.Add(bookmarks);
		}

		#endregion
	}
}
