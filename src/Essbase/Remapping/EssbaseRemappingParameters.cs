/*
 * Holds the inputs for one remap: the old and new connections, the migration rows and the
 * document. Each input is checked for null on construction and is read-only afterwards.
 */
using EnsureThat;
using System.Collections.Generic;
using Data;
using Services.DimensionMappingService;

namespace Essbase.Remapping
{
    public sealed class EssbaseRemappingParameters
    {
        public EssbaseRemappingParameters(
            EssbaseDataConnection oldConnection,
            EssbaseDataConnection newConnection,
            IEnumerable<DimensionInfoRowViewModel> dimensionMigrationInfo,
            IRatDocument document)
        {
            Ensure.That(oldConnection, nameof(oldConnection)).IsNotNull();
            Ensure.That(newConnection, nameof(newConnection)).IsNotNull();
            Ensure.That(dimensionMigrationInfo, nameof(dimensionMigrationInfo)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            OldConnection = oldConnection;
            NewConnection = newConnection;
            DimensionMigrationInfo = dimensionMigrationInfo;
            Document = document;
        }

        public EssbaseDataConnection OldConnection { get; }

        public EssbaseDataConnection NewConnection { get; }

        /// <summary>
        /// Stored as given, so a lazy sequence is enumerated again by each consumer that reads it.
        /// </summary>
        public IEnumerable<DimensionInfoRowViewModel> DimensionMigrationInfo { get; }

        public IRatDocument Document { get; }
    }
}
