/*
 * Copies table setup from another document into the current one. It is enabled only for a DPM
 * document that has no typed domain members and no table references yet. On execute it asks for a
 * source path, opens that document whole, and on a background thread under the busy indicator
 * hands the source, the current document and the current document's taxonomy to the migration
 * service. Any exception raised while opening or migrating is reported as a single error message,
 * and its text is logged.
 */
using EnsureThat;
using Prism.Logging;
using Common.Extensions;
using Data;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Interfaces;
using System.Linq;
using System.Threading.Tasks;
using GalveRia.Properties;

namespace GalveRia.Commands
{
    internal sealed class MigrateInitializedTablesCommand : Common.Commands.AsyncRelayCommand
    {
        private readonly IBusyService _busyService;
        private readonly IPathSelectionService _pathSelectionService;
        private readonly IRatDocumentService _documentService;
        private readonly IMessageService _messageService;
        private readonly ILoggerFacade _loggerFacade;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITableMigrationService _tableMigrationService;
        private readonly ITaxonomyService _taxonomyService;

        public MigrateInitializedTablesCommand(
            IBusyService busyService, 
            IPathSelectionService pathSelectionService, 
            IRatDocumentService documentService, 
            IMessageService messageService, 
            ILoggerFacade loggerFacade, 
            ICurrentDocumentService currentDocumentService,
            ITableMigrationService tableMigrationService,
            ITaxonomyService taxonomyService)
        {
            Ensure.That(busyService).IsNotNull();
            Ensure.That(pathSelectionService).IsNotNull();
            Ensure.That(documentService).IsNotNull();
            Ensure.That(messageService).IsNotNull();
            Ensure.That(loggerFacade).IsNotNull();
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(tableMigrationService).IsNotNull();
            Ensure.That(taxonomyService).IsNotNull();

            _busyService = busyService;
            _pathSelectionService = pathSelectionService;
            _documentService = documentService;
            _messageService = messageService;
            _loggerFacade = loggerFacade;
            _currentDocumentService = currentDocumentService;
            _tableMigrationService = tableMigrationService;
            _taxonomyService = taxonomyService;

            InitializeDelegates(DoMigrateTablesAsync, CanMigrateTables);
        }

        /// <summary>
        /// The migration target must be empty of both typed domain members and table references, so
        /// a document that already holds either one disables the command.
        /// </summary>
        private bool CanMigrateTables()
        {
            var document = _currentDocumentService.CurrentDocument;

            return document != null && 
                   document.IsDPMDocument && 
                   !document.TypedDomainMembers.Any() && 
                   document.TableReferences.IsEmpty();
        }

        /// <summary>
        /// Returns void, so the command's caller cannot await it; the try/catch below is where
        /// failures from the background work end up.
        /// </summary>
        private async void DoMigrateTablesAsync()
        {
            var path = _pathSelectionService.TryGetOpenPath();
            // A null or blank path ends the command before any busy state is set or any work is
            // done.
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            using (_busyService.GetBusyStateToken("MainBusyState", Resources.MainBusyStateIndicatorContentValue))
            {
                try
                {
                    // Opening and migrating run on a worker thread, and awaiting the task rethrows
                    // their exceptions into the catch below.
                    await Task.Run(() => 
                    {
                        var sourceDocument = OpenSourceDocument(path);           
                        TryMigrateTables(sourceDocument);
                    });
                }
                catch (System.Exception ex)
                {
                    _messageService.ShowError(Resources.DocumentStructureMigrationErrorMessage);
                    // Only the exception message is logged, without its stack trace.
                    _loggerFacade.Error(ex.Message);
                }
            }
        }

        private IRatDocument OpenSourceDocument(string path)
        {
            // The source is opened whole: this version has no bundle of just the table references and
            // typed domain members that the migration reads.
            return _documentService.OpenExistingDocument(path, RatDocumentDataBundle.WholeDocument);
        }

        /// <summary>
        /// The current document is read when this runs on the worker thread, so the target is
        /// whichever document is current at that moment.
        /// </summary>
        private void TryMigrateTables(IRatDocument sourceDocument)
        {
            _tableMigrationService.TryMigrate(
                sourceDocument, 
                _currentDocumentService.CurrentDocument, 
                GetDocumentTaxonomy());
        }

        /// <summary>
        /// Uses the UniqueId of the first taxonomy referenced by the current document. With no
        /// references, First throws, and the error reaches the catch in DoMigrateTablesAsync as the
        /// migration error message.
        /// </summary>
        private ApplicationTaxonomy GetDocumentTaxonomy()
        {
            return _taxonomyService.GetTaxonomy(_currentDocumentService.CurrentDocument.TaxonomyReferences.GetAllTaxonomies().First().UniqueId);
        }
    }
}
