/*
 * Applies a given set of version changes from a source document to a destination document, one
 * kind of linked content at a time: typed domain members, custom validation rules, data
 * connections or mapping tables. Each public method looks both documents up by Id in the documents
 * repository and passes the matching collections and the change result to the service for that
 * kind. It then raises a RefreshLinksSynchronizationFinishedEvent carrying the per-item results,
 * tagged with the kind. Results are not returned to the caller, so anyone who needs them must
 * handle that event. The class holds only its injected services, which all four methods share.
 */
using System;
using Common;
using Common.Events;
using RefreshLinks.Contracts;
using RefreshLinks.Contracts.Services;
using EnsureThat;

namespace RefreshLinks.Services
{
    internal sealed class VersionSynchronizationService : IVersionSynchronizationService
    {
        private readonly Data.Interfaces.IRatDocumentsRepository _documentsRepository;
        private readonly ITypedDomainMemberVersionSynchronizationService _typedDomainMemberVersionSynchronizationService;
        private readonly ICustomValidationRuleVersionSynchronizationService _customValidationRuleVersionSynchronizationService;
        private readonly IDataConnectionVersionSynchronizationService _dataConnectionVersionSynchronizationService;
        private readonly IMappingTableVersionSynchronizationService _mappingTableVersionSynchronizationService;

        public VersionSynchronizationService(Data.Interfaces.IRatDocumentsRepository documentsRepository,
            ITypedDomainMemberVersionSynchronizationService typedDomainMemberVersionSynchronizationService,
            ICustomValidationRuleVersionSynchronizationService customValidationRuleVersionSynchronizationService,
            IDataConnectionVersionSynchronizationService dataConnectionVersionSynchronizationService,
            IMappingTableVersionSynchronizationService mappingTableVersionSynchronizationService)
        {
            // All five dependencies are checked here, so a missing one fails at construction
            // rather than on the first synchronize call.
            Ensure.That(documentsRepository, "documentsRepository").IsNotNull();
            Ensure.That(typedDomainMemberVersionSynchronizationService, "typedDomainMemberVersionSynchronizationService")
                .IsNotNull();
            Ensure.That(customValidationRuleVersionSynchronizationService,
                "customValidationRuleVersionSynchronizationService").IsNotNull();
            Ensure.That(dataConnectionVersionSynchronizationService, "dataConnectionVersionSynchronizationService")
                .IsNotNull();
            Ensure.That(mappingTableVersionSynchronizationService, "mappingTableVersionSynchronizationService")
                .IsNotNull();

            _documentsRepository = documentsRepository;
            _typedDomainMemberVersionSynchronizationService = typedDomainMemberVersionSynchronizationService;
            _customValidationRuleVersionSynchronizationService = customValidationRuleVersionSynchronizationService;
            _dataConnectionVersionSynchronizationService = dataConnectionVersionSynchronizationService;
            _mappingTableVersionSynchronizationService = mappingTableVersionSynchronizationService;
        }

        public void SynchronizeTypedDomainMembers(Guid sourceDocumentId, Guid destinationDocumentId,
            VersionChangeResult versionChangeResult)
        {
            // Only the change result is checked. The two document Ids go to the repository as
            // given, and the change result is applied as is, not recomputed from the documents.
            Ensure.That(versionChangeResult, "versionChangeResult").IsNotNull();

            var sourceDocument = GetDocument(sourceDocumentId);
            var destinationDocument = GetDocument(destinationDocumentId);
            // The destination document's own TypedDomainItems collection is handed over, so
            // whatever the per-type service does to it lands in that document.
            var synchronizationResults =
                _typedDomainMemberVersionSynchronizationService.Synchronize(sourceDocument.TypedDomainItems,
                    destinationDocument.TypedDomainItems, versionChangeResult);

            ReportSynchronizationResults(synchronizationResults, SynchronizationType.TypedDomainItem);
        }
        
        /// <summary>
        /// Same steps as the typed domain member method, applied to the CustomValidationRules
        /// collections of both documents.
        /// </summary>
        public void SynchronizeCustomValidationRules(Guid sourceDocumentId, Guid destinationDocumentId,
            VersionChangeResult versionChangeResult)
        {
            Ensure.That(versionChangeResult, "versionChangeResult").IsNotNull();

            var sourceDocument = GetDocument(sourceDocumentId);
            var destinationDocument = GetDocument(destinationDocumentId);
            var synchronizationResults =
                _customValidationRuleVersionSynchronizationService.Synchronize(sourceDocument.CustomValidationRules,
                    destinationDocument.CustomValidationRules, versionChangeResult);

            ReportSynchronizationResults(synchronizationResults, SynchronizationType.CustomValidationRule);
        }
        
        public void SynchronizeDataConnections(Guid sourceDocumentId, Guid destinationDocumentId,
            VersionChangeResult versionChangeResult)
        {
            Ensure.That(versionChangeResult, "versionChangeResult").IsNotNull();

            var sourceDocument = GetDocument(sourceDocumentId);
            var destinationDocument = GetDocument(destinationDocumentId);
            var synchronizationResults =
                _dataConnectionVersionSynchronizationService.Synchronize(sourceDocument.Connections,
                    destinationDocument.Connections, versionChangeResult);

            // Data connections are reported under SynchronizationType.GenericDataConnection, so
            // event handlers must match that value to pick up this method's results.
            ReportSynchronizationResults(synchronizationResults, SynchronizationType.GenericDataConnection);
        }
        
        public void SynchronizeMappingTables(Guid sourceDocumentId, Guid destinationDocumentId,
            VersionChangeResult versionChangeResult)
        {
            Ensure.That(versionChangeResult, "versionChangeResult").IsNotNull();

            var sourceDocument = GetDocument(sourceDocumentId);
            var destinationDocument = GetDocument(destinationDocumentId);
            var synchronizationResults =
                _mappingTableVersionSynchronizationService.Synchronize(sourceDocument.MappingTables,
                    destinationDocument.MappingTables, versionChangeResult);

            ReportSynchronizationResults(synchronizationResults, SynchronizationType.MappingTable);
        }
        
        /// <summary>
        /// Every public method calls this twice, once for each side; what comes back for an unknown
        /// Id is decided by the repository's Find.
        /// </summary>
        private Data.IRatDocument GetDocument(Guid documentId)
        {
            return _documentsRepository.Find(documentId);
        }
        
        private static void ReportSynchronizationResults(System.Collections.Generic.IReadOnlyCollection<SynchronizationResultItem> results, SynchronizationType synchronizationType)
        {
            // The event is raised unconditionally, even for an empty result list, so handlers get
            // one finished notice for every synchronize call.
            DomainEvents.Raise(new RefreshLinksSynchronizationFinishedEvent(results, synchronizationType));
        }
    }
}
