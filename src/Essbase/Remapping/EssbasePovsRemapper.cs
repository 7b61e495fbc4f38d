/*
 * Points every POV mapping type of a connection at its replacement dimension. It writes the new
 * dimension's unique name and name into the configuration under that POV's keys. It then stamps
 * the cached dimension with the mapping type.
 */
namespace Essbase.Remapping {
    using System.Collections.Generic;
    using EnsureThat;
    using global::Data;
    using DataAdaptors.Common.GenericDataConnection;

    internal sealed class EssbasePovsRemapper : IEssbasePovsRemapper {
        public void RemapPovDefaults(EssbaseDataConnection connection, IEssbaseMappingConnector mappingConnector) {
            Ensure.That(connection, "connection").IsNotNull();
            Ensure.That(mappingConnector, "mappingConnector").IsNotNull();

            foreach (var mappingType in EssbaseDataAdaptor.MappingTypes) {
                var newPovDim = mappingConnector.TryGetNewDimensionByOldPovUniqName(
                    EssbasePov.GetUniqName(mappingType));
                // When no replacement is found, both keys are still overwritten, with empty
                // strings, which clears the old POV rather than keeping it.
                var newPovDimUniqName = newPovDim?.DimensionUniqueName ?? string.Empty;
                var newPovDimName = newPovDim?.DimensionName ?? string.Empty;
                IDictionary<string, string> configuration = connection.Configuration;

                configuration[EssbasePov.GetUniqName(mappingType)] = newPovDimUniqName;
                configuration[EssbasePov.GetName(mappingType)] = newPovDimName;
                TrySetDimensionType(connection, newPovDimUniqName, mappingType);
            }
        }

        /// <summary>
        /// Does nothing when the cache holds no dimension under that unique name.
        /// </summary>
        private void TrySetDimensionType(EssbaseDataConnection connection, string dimensionUniqName,  MappingIdentifierType mappingType) {
            var dim = connection.DimensionsCache.TryGetByUniqueName(dimensionUniqName);
            if (dim == null) {
                return;
            }

            dim.DimensionType = mappingType;
        }
    }
}
