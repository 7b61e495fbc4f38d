/*
 * Brings a document in line with a template after links are refreshed: one method aligns the
 * taxonomy, the other refreshes report variables, the stylesheet and tag visuals. The taxonomy
 * step copies the template's default jurisdiction and authority when the template has a taxonomy.
 * When the two taxonomies differ, it clears the document's references or runs a migration. The
 * anchor step refreshes report-variable data when an Import action added or updated items, and
 * gathers anchor ids. Inside the context's Invoke it loads the template stylesheet and, unless
 * called during file opening, updates anchors through the application menu view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EnsureThat;
using Prism.Logging;
using Common;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.TaxonomyMigration;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Exceptions;
using GalveRia;

namespace RefreshLinks
{
    internal sealed class RefreshLinksDocumentUpdateService : IRefreshLinksDocumentUpdateService
    {
        private readonly ITaxonomyMigrationCommandHandler _taxonomyMigrationCommandHandler;
        private readonly IDataService _dataService;
        private readonly IReportVariableService _reportVariableService;
        private readonly IContext _context;
        private readonly IDocumentStylesService _documentStylesService;
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;
        private readonly ILoggerFacade _logger;


        public RefreshLinksDocumentUpdateService(ITaxonomyMigrationCommandHandler taxonomyMigrationCommandHandler,
                                                    IDataService dataService,
                                                    IReportVariableService reportVariableService,
                                                    IContext context,
                                                    IDocumentStylesService documentStylesService,
                                                    ApplicationMenuViewModel applicationMenuViewModel,
                                                    ILoggerFacade logger)
        {
            Ensure.That(taxonomyMigrationCommandHandler, nameof(taxonomyMigrationCommandHandler)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(documentStylesService, nameof(documentStylesService)).IsNotNull();
            Ensure.That(applicationMenuViewModel, nameof(applicationMenuViewModel)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _taxonomyMigrationCommandHandler = taxonomyMigrationCommandHandler;
            _dataService = dataService;
            _reportVariableService = reportVariableService;
            _context = context;
            _documentStylesService = documentStylesService;
            _applicationMenuViewModel = applicationMenuViewModel;
            _logger = logger;
        }

        /// <summary>
        /// A null template does nothing. Template A with document B copies the defaults and
        /// migrates to A; a template with no taxonomy and document B clears the references; equal
        /// taxonomies return after the defaults step.
        /// </summary>
        public async Task UpdateDocumentTaxonomyIfNeededAsync(IRatDocument template, IRatDocument document)
        {
            if (template == null) return;

            var templateTaxonomyId = TryGetTaxonomyId(template);
            if (templateTaxonomyId != null)
            {
                document.AuthorSettings.DefaultJurisdiction = template.AuthorSettings.DefaultJurisdiction;
                document.AuthorSettings.DefaultAuthority = template.AuthorSettings.DefaultAuthority;
            }

            var documentTaxonomyId = TryGetTaxonomyId(document);

            // Equals(object, object) treats two nulls as equal, so two documents without taxonomy
            // return here; non-null identifiers compare by their own Equals.
            if (Equals(templateTaxonomyId, documentTaxonomyId)) return;

            if (templateTaxonomyId == null)
                document.TaxonomyReferences.Clear();
            else
            {
                // Migrates without displaying results, to the template's taxonomy with the
                // template's jurisdiction and authority, which were copied into the document
                // above.
                var taxonomyMigrationCommand = new TaxonomyMigrationCommand(TaxonomyUpdateRequestType.MigrateWithoutDisplayingResults,
                    templateTaxonomyId, template.AuthorSettings.DefaultJurisdiction,
                    template.AuthorSettings.DefaultAuthority, false);

                await _taxonomyMigrationCommandHandler.ExecuteAsync(taxonomyMigrationCommand);
            }
        }

        public void UpdateTagAnchorsValues(IRatDocument template, IRatDocument document,
            IReadOnlyCollection<RefreshLinksActionItem> refreshLinksActionItems, bool isCalledWhenOpeningFile)
        {
            if (IsReportContentChanged(refreshLinksActionItems))
            {
                UpdateReportVariableDataObjects(document);
            }

            // Ids are gathered after any report-variable refresh and before Invoke, so the lambda
            // works on this snapshot.
            var tagAnchorIdsGathered = document.TagAnchors.GetAllAnchorIds();

            // Stylesheet loading and the menu view-model updates all run through the context's
            // Invoke.
            _context.Invoke(() =>
            {
                try
                {
                    if (template != null)
                    {
                        _documentStylesService.LoadStylesheet(template, document);
                    }
                }
                catch (StylesheetLoadException ex)
                {
                    _logger.Error($"An error occurred when applying stylesheet during Refresh Links process: {ex}");
                }

                // During file opening only the stylesheet step runs; the read-only mode, inline
                // tag and style updates are skipped.
                if (isCalledWhenOpeningFile)
                {
                    return;
                }

                _applicationMenuViewModel.UpdateVisualAnchorReadOnlyMode(tagAnchorIdsGathered);
                _applicationMenuViewModel.UpdateInlineTagsInternal(tagAnchorIdsGathered, false, true);
                _applicationMenuViewModel.RefreshTagVisualStylesInternal(tagAnchorIdsGathered);
            });
        }

        private static ITaxonomyIdentifier TryGetTaxonomyId(IRatDocument document)
        {
            // Only the first taxonomy counts; null when the document has none.
            return document.TaxonomyReferences.GetAllTaxonomies().FirstOrDefault();
        }

        private static bool IsReportContentChanged(IEnumerable<RefreshLinksActionItem> refreshLinksActionItems)
        {
            // True when at least one Import item has added or updated entries in its change info;
            // items with other actions, or with neither kind of entry, do not count.
            return refreshLinksActionItems.Any(ai => ai.Action == RefreshLinksAction.Import &&
                        (ai.ChangeInfo.AddedItems.Any() || ai.ChangeInfo.UpdatedItems.Any()));
        }

        private void UpdateReportVariableDataObjects(IRatDocument document)
        {
            var availableAdaptors = _dataService.GetAvailableRefreshReportVariablesAdaptors(document);
            // The report variable list is built once, then handed with the adaptors, cast to the
            // refresh adaptor interface, to the refresh call.
            var reportVariables = _reportVariableService.GetReportVariables(false).ToList();

            _reportVariableService.RefreshReportVariablesDataAdaptors(availableAdaptors.Cast<IRefreshReportVariablesDataAdaptor>(),
                document, reportVariables);
        }
    }
}
