/*
 * Applies a VersionChangeResult from a source document to a destination document, both identified
 * by Guid. It has one method per item kind: typed domain members, custom validation rules, data
 * connections and mapping tables.
 */
using System;
using Common;


namespace RefreshLinks.Contracts.Services
{
    public interface IVersionSynchronizationService
    {
        void SynchronizeTypedDomainMembers(Guid sourceDocumentId, Guid destinationDocumentId, VersionChangeResult versionChangeResult);

        void SynchronizeCustomValidationRules(Guid sourceDocumentId, Guid destinationDocumentId, VersionChangeResult versionChangeResult);

        void SynchronizeDataConnections(Guid sourceDocumentId, Guid destinationDocumentId, VersionChangeResult versionChangeResult);

        void SynchronizeMappingTables(Guid sourceDocumentId, Guid destinationDocumentId, VersionChangeResult versionChangeResult);
    }
}
