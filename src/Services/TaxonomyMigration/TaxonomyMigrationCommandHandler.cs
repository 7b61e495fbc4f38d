/*
 * Applies a taxonomy change to the current document in response to a TaxonomyMigrationCommand.
 * ExecuteAsync loads the requested taxonomy off the calling thread, or uses null when the command
 * has no identifier. For migration request types it then migrates the document. After that it
 * always sets the document's default jurisdiction and authority, marks the document dirty, logs
 * the change, sets up the extension taxonomy, raises ActiveTaxonomyChangedEvent and re-initializes
 * the calculation hierarchy pane. When results are displayed, migration also raises anchor and
 * selection events, can show a summary dialog, and lists each removed tag and tuple in the message
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.ServiceInfrastructure;
using Data;
using Data.Interfaces;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Contracts.MessagePanel;
using Services.Contracts.Taxonomy;
using Services.Contracts.TaxonomyMigration;
using Services.Presentation.Contracts.Events;
using Services.Properties;
using Calculations.Contracts.Services;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Common.Events;
using Common.Enums;
using Common.Extensions;

namespace Services.TaxonomyMigration
{
	internal sealed class TaxonomyMigrationCommandHandler : ITaxonomyMigrationCommandHandler
	{
		private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IBusyService _busyService;
		private readonly ITaxonomyService _taxonomyService;
		private readonly ITaxonomyMigrationService _taxonomyMigrationService;
		private readonly IMessageService _messageService;
		private readonly IMessagePanel _messagePanel;
		private readonly IRaSegmentHierarchyService _segmentHierarchyService;
		private readonly ICalculationHierarchyPaneInitializationService _calculationHierarchyPaneInitializationService;
		private readonly ILoggerFacade _logger;

		public TaxonomyMigrationCommandHandler(
			INewCurrentDocumentEditorService newCurrentDocumentEditorService,
			ICurrentDocumentService currentDocumentService,
			IBusyService busyService,
			ITaxonomyService taxonomyService,
			ITaxonomyMigrationService taxonomyMigrationService,
			IMessageService messageService,
			IMessagePanel messagePanel,
			IRaSegmentHierarchyService segmentHierarchyService,
			ICalculationHierarchyPaneInitializationService calculationHierarchyPaneInitializationService,
			ILoggerFacade logger)
		{
			// Every dependency is checked here, so a missing service fails at construction rather
			// than partway through a migration.
			Ensure.That(newCurrentDocumentEditorService).IsNotNull();
			Ensure.That(currentDocumentService).IsNotNull();
			Ensure.That(busyService).IsNotNull();
			Ensure.That(taxonomyService).IsNotNull();
			Ensure.That(taxonomyMigrationService).IsNotNull();
			Ensure.That(messageService).IsNotNull();
			Ensure.That(messagePanel).IsNotNull();
			Ensure.That(segmentHierarchyService).IsNotNull();
			Ensure.That(calculationHierarchyPaneInitializationService).IsNotNull();
			Ensure.That(logger).IsNotNull();

			_newCurrentDocumentEditorService = newCurrentDocumentEditorService;
			_currentDocumentService = currentDocumentService;
			_busyService = busyService;
			_taxonomyService = taxonomyService;
			_taxonomyMigrationService = taxonomyMigrationService;
			_messageService = messageService;
			_messagePanel = messagePanel;
			_segmentHierarchyService = segmentHierarchyService;
			_calculationHierarchyPaneInitializationService = calculationHierarchyPaneInitializationService;
			_logger = logger;
		}

		/// <summary>
		/// The steps after the migration block run for every request type, Load included, and a
		/// null taxonomy is passed through to them unchanged.
		/// </summary>
		public async Task ExecuteAsync(TaxonomyMigrationCommand command)
		{
			// A null identifier gives a null taxonomy, so every later use must accept null: see
			// the ?. call and the null branch in LogTaxonomyMigration.
			ApplicationTaxonomy taxonomy = await TryLoadTaxonomyAsync(command.TaxonomyIdentifier);

			IRatDocument document = _currentDocumentService.CurrentDocument;

			if (command.TaxonomyUpdateRequestType.IsMigration())
			{
				await MigrateDocumentTaxonomyAsync(taxonomy, command);

				// Undo history is cleared only when results are displayed;
				// MigrateWithoutDisplayingResults leaves the undo stack as it was.
				if (command.TaxonomyUpdateRequestType == TaxonomyUpdateRequestType.MigrateWithDisplayingResults)
				{
					_newCurrentDocumentEditorService.CurrentDocumentEditor.ClearUndo();
				}
			}

			document.AuthorSettings.DefaultJurisdiction = command.JurisdictionId;
			document.AuthorSettings.DefaultAuthority = command.AuthorityId;
			// The document is marked dirty even for a plain Load with no migration, because the
			// default jurisdiction and authority have just changed.
			document.IsDirty = true;

			LogTaxonomyMigration(command.TaxonomyUpdateRequestType, taxonomy);

			// This step is skipped when the taxonomy is null.
			taxonomy?.InitializeExtensionTaxonomyIfNeeded(document.AuthorSettings, document.HasLegacyExtensionNamespaceIssue());

			DomainEvents.Raise(new ActiveTaxonomyChangedEvent(taxonomy, false));

			_calculationHierarchyPaneInitializationService.Initialize(document);
		}

		private async Task<ApplicationTaxonomy> TryLoadTaxonomyAsync(ITaxonomyIdentifier taxonomyIdentifier)
		{
			if (taxonomyIdentifier == null)
			{
				return null;
			}

			// The busy token is disposed when the using block ends, after the awaited load has
			// completed or thrown.
			using (_busyService.GetBusyStateToken("MainBusyState", Resources.UpdateDocumentTaxonomyServiceLoadingTaxonomyBusyMessage))
			{
				// LoadTaxonomies takes a list, so the single identifier is wrapped in a
				// one-element list. Single() throws unless exactly one taxonomy comes back, and
				// Task.Run keeps the load off the caller's thread.
				return await Task.Run(() => _taxonomyService.LoadTaxonomies(taxonomyIdentifier.Yield().ToList(), true).Single());
			}
		}

		private async Task MigrateDocumentTaxonomyAsync(ApplicationTaxonomy taxonomy, TaxonomyMigrationCommand command)
		{
			// The migration itself runs for both migrate types. The early return below skips every
			// UI notification for MigrateWithoutDisplayingResults.
			var migrationResult = await MigrateDocumentTaxonomyAsync(taxonomy);

			if (command.TaxonomyUpdateRequestType == TaxonomyUpdateRequestType.MigrateWithoutDisplayingResults)
			{
				return;
			}

			DomainEvents.Raise(new AnchorsCollectionChangedEvent());

			DomainEvents.Raise(new ChangeSelectionRequestedEvent());

			// The summary dialog depends on its own flag, while message panel entries are added
			// whether or not the dialog is shown.
			if (command.ShouldShowTaxonomyMigrationResultMessage)
			{
				ShowTaxonomyMigrationResultMessage(migrationResult);
			}

			TryAddMigrationResultToMessagePanel(migrationResult);
		}

		private async Task<TaxonomyMigrationResult> MigrateDocumentTaxonomyAsync(ApplicationTaxonomy taxonomy)
		{
			using (_busyService.GetBusyStateToken("MainBusyState", Resources.UpdateDocumentTaxonomyServiceMigratingTaxonomyBusyMessage))
			{
				// CurrentDocument is read inside the lambda, so it is resolved on the thread-pool
				// thread when the migration starts.
				return await Task.Run(
					() => _taxonomyMigrationService.MigrateDocumentTaxonomy(_currentDocumentService.CurrentDocument, taxonomy));
			}
		}

		private void ShowTaxonomyMigrationResultMessage(TaxonomyMigrationResult migrationResult)
		{
			// These counts are taken after migration, so they count only the tags and tuples that
			// survived; CreateInitialMessage adds the removed counts to get the totals from before
			// migration.
			_messageService.ShowInformation(CreateMessage(_currentDocumentService.CurrentDocument.XbrlTags.Items.Count, _currentDocumentService.CurrentDocument.XbrlTuples.Items.Count, migrationResult));
		}

		private static string CreateMessage(int updatedTagCount, int updatedTupleCount, TaxonomyMigrationResult migrationResult)
		{
			string message = CreateInitialMessage(updatedTagCount, updatedTupleCount, migrationResult);

			// The note about deleted items is appended on its own line, and only when at least one
			// item was removed.
			if (migrationResult.RemovedXbrlItems.Count == 0)
			{
				return message;
			}

			return message + Environment.NewLine + Resources.UpdateDocumentTaxonomyServiceMigrationXbrlItemsDeletedMessage;
		}

		/// <summary>
		/// Example: with 40 tags remaining and RemovedTagsCount 3, the tag text is formatted with
		/// 40 and 43. The tuple text is appended only when the count before migration is nonzero,
		/// so 0 remaining and 2 removed still gives (0, 2).
		/// </summary>
		private static string CreateInitialMessage(int updatedTagCount, int updatedTupleCount, TaxonomyMigrationResult migrationResult)
		{
			string message = string.Format(
				Resources.UpdateDocumentTaxonomyServiceMigrationXbrlTagsCountMessage,
				updatedTagCount,
				updatedTagCount + migrationResult.RemovedTagsCount);

			if (updatedTupleCount + migrationResult.RemovedTuplesCount != 0)
			{
				message += string.Format(
					Resources.UpdateDocumentTaxonomyServiceMigrationXbrlTuplesCountMessage,
					updatedTupleCount,
					updatedTupleCount + migrationResult.RemovedTuplesCount);
			}

			return message;
		}

		private void TryAddMigrationResultToMessagePanel(TaxonomyMigrationResult migrationResult)
		{
			// When nothing was removed, no panel messages are added and focus is not moved.
			if (!migrationResult.RemovedXbrlItems.Any())
			{
				return;
			}

			// Full names are resolved once per distinct segment id. The lookup below cannot miss,
			// because the keys come from the same removed items.
			IDictionary<Guid, string> segmentFullNamesByIds = GetSegmentFullNamesByIds(migrationResult.RemovedXbrlItems);

			_messagePanel.AddMessages(migrationResult.RemovedXbrlItems.Select(t => CreateMessageItem(t, segmentFullNamesByIds[t.DocumentSegmentId])));

			DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.MessagesPane));
		}

		private IDictionary<Guid, string> GetSegmentFullNamesByIds(IEnumerable<IXbrlDisplayItem> tags)
		{
			// Distinct is required because ToDictionary throws on a duplicate key, and several
			// removed items can share a segment.
			return tags.Select(t => t.DocumentSegmentId).Distinct().ToDictionary(si => si, GetSegmentFullName);
		}

		private string GetSegmentFullName(Guid segmentId)
		{
			return _segmentHierarchyService.Execute(new GetSegmentItemFullNameQuery(_currentDocumentService.CurrentDocument.Id, segmentId));
		}

		/// <summary>
		/// Items that implement IXbrlTag get the removed-tag text; any other item gets the
		/// removed-tuple text. Date is local time.
		/// </summary>
		private static MessageItem CreateMessageItem(IXbrlDisplayItem item, string segmentFullName)
		{
			return new MessageItem
			{
				Status = MessageItemStatusEnum.Information,
				Date = DateTime.Now,
				Category = MessageCategoryType.TaxonomyMigration,
				FullSegmentName = segmentFullName,
				Message = item is IXbrlTag ? string.Format(Resources.UpdateDocumentTaxonomyServiceRemovedTagMessage, item.ElementName) : string.Format(Resources.UpdateDocumentTaxonomyServiceRemovedTupleMessage, item.ElementName)
			};
		}

		private void LogTaxonomyMigration(TaxonomyUpdateRequestType taxonomyUpdateRequestType, ApplicationTaxonomy taxonomy)
		{
			// A null taxonomy is logged as a removal and the switch is skipped. Request types that
			// the switch does not list log nothing.
			if (taxonomy == null)
			{
				_logger.Info("Taxonomy was removed from taxonomy");

				return;
			}

			switch (taxonomyUpdateRequestType)
			{
				case TaxonomyUpdateRequestType.Load:
					_logger.Info("The following taxonomy was loaded:" + Environment.NewLine + taxonomy.ToLoggingString());
					break;
				case TaxonomyUpdateRequestType.MigrateWithDisplayingResults:
				case TaxonomyUpdateRequestType.MigrateWithoutDisplayingResults:
					_logger.Info("The document taxonomy was changed to the following:" + Environment.NewLine + taxonomy.ToLoggingString());
					break;
			}
		}
	}
}
