/*
 * Translates dimension identities between an old and a new Essbase connection, so that remappers
 * can match old configuration keys and POV names to new keys and migration rows. The constructor
 * does all the work up front. It gets the old config-key-to-name mappings, either from the old
 * connection or, if those are empty, rebuilt from a tag anchor and the connection fingerprint. It
 * then indexes the migration rows by unique name, builds a new-to-old config key table and inverts
 * that table. The public lookups only read these dictionaries afterwards.
 */
using Common.Extensions;
using EnsureThat;
using Services.Contracts.Data;
using Services.DimensionMappingService;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Data;

namespace Essbase.Remapping
{
    internal sealed class EssbaseMappingConnector : IEssbaseMappingConnector
    {
        private readonly IDataService _dataService;
        /// <summary>
        /// Read as POV unique name to old dimension name: it is indexed by a POV unique name, and
        /// the result is passed to GetConfigKey as a dimension name.
        /// </summary>
        private readonly IDictionary<string, string> _oldPovMappings;
        private readonly DimensionMappings _oldDimensionMappings;
        private readonly IReadOnlyDictionary<string, DimensionInfoRowViewModel> _dimensionMigrationMappings;
        /// <summary>
        /// Keyed by the new connection's config keys; dimensions whose selected option is a
        /// top-member option are absent, so lookups for them find nothing.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _newToOldDimensionKeyMappings;
        /// <summary>
        /// Inverse of the table above; if two new keys share one old key, the ToDictionary call
        /// throws and construction fails.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _oldToNewDimensionKeyMappings;

        public EssbaseMappingConnector(
            EssbaseDataConnection oldConnection,
            EssbaseDataConnection newConnection,
            IEnumerable<DimensionInfoRowViewModel> dimensionMigrationInfo,
            IRatDocument document,
            IDataService dataService)
        {
            Ensure.That(oldConnection, nameof(oldConnection)).IsNotNull();
            Ensure.That(newConnection, nameof(newConnection)).IsNotNull();
            Ensure.That(dimensionMigrationInfo, nameof(dimensionMigrationInfo)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();

            _dataService = dataService;

            // Must run before GetNewToOldDimensionKeyMappings, which resolves old config keys
            // through _oldDimensionMappings.
            _oldDimensionMappings = GetOldDimensionMappings(oldConnection, document);
            _oldPovMappings = oldConnection.Configuration;

            NewDimensionMappings = newConnection.DimensionMappings;

            // Also has to exist before the key table is built, because that step indexes migration
            // rows by the new unique names.
            _dimensionMigrationMappings = CreateMappingByUniqName(dimensionMigrationInfo);
            _newToOldDimensionKeyMappings = GetNewToOldDimensionKeyMappings();
            _oldToNewDimensionKeyMappings = InverseMapping(_newToOldDimensionKeyMappings);
        }

        public DimensionMappings NewDimensionMappings { get; }

        /// <summary>
        /// Returns null instead of throwing when the key has no old counterpart, which includes
        /// top-member dimensions; null or whitespace input throws.
        /// </summary>
        public string TryGetOldDimensionKeyByNewDimensionKey(string newDimensionKey)
        {
            Ensure.That(newDimensionKey).IsNotNullOrWhiteSpace();

            return _newToOldDimensionKeyMappings.TryGetValue(newDimensionKey, out var oldDimensionKey)
                ? oldDimensionKey
                : null;
        }

        /// <summary>
        /// Chains POV name to old dimension name, old config key, new config key, new unique name
        /// and migration row. It returns null when the old name has no config key or that key has
        /// no new counterpart. An unknown POV name, or a new unique name with no migration row,
        /// makes a dictionary indexer throw.
        /// </summary>
        public DimensionInfoRowViewModel TryGetNewDimensionByOldPovUniqName(string oldPovUniqName)
        {
            Ensure.That(oldPovUniqName).IsNotNullOrWhiteSpace();

            var oldDimensionName = _oldPovMappings[oldPovUniqName];
            var oldDimensionConfigKey = _oldDimensionMappings.GetConfigKey(oldDimensionName);

            if (oldDimensionConfigKey == null
                || !_oldToNewDimensionKeyMappings.TryGetValue(oldDimensionConfigKey, out var newDimensionConfigKey))
            {
                return null;
            }

            var newDimensionUniqName = NewDimensionMappings.GetUniqueName(newDimensionConfigKey);

            return _dimensionMigrationMappings[newDimensionUniqName];
        }

        /// <summary>
        /// The argument is used as a key into the migration rows, which are keyed by
        /// DimensionUniqueName, so only names equal to a row's unique name succeed; any other name
        /// makes the indexer throw.
        /// </summary>
        public string GetDimensionUniqNameByDimensionName(string dimensionName)
        {
            Ensure.That(dimensionName).IsNotNullOrWhiteSpace();

            return _dimensionMigrationMappings[dimensionName].DimensionUniqueName;
        }

        /// <summary>
        /// Falls back to rebuilding only when the old connection's own mappings are empty.
        /// </summary>
        private DimensionMappings GetOldDimensionMappings(EssbaseDataConnection oldConnection, IRatDocument document)
        {
            return oldConnection.DimensionMappings.IsNotEmpty()
                       ? oldConnection.DimensionMappings
                       : GetDimensionMappingsRestoredFromAnchor(oldConnection, document);
        }

        /// <summary>
        /// Rebuilds DimN-to-name pairs. An anchor value that the fingerprint lists is kept, a blank
        /// value takes the next unclaimed POV dimension, and any other value takes the next
        /// unclaimed non-POV dimension. Example: anchor {Dim1:"Year", Dim2:"", Dim3:"Old"},
        /// fingerprint [Year, Market, Product] and POVs [Market] give the queues [Market] and
        /// [Product], and so Dim1→Year, Dim2→Market, Dim3→Product. Dequeue throws if there are more
        /// entries to fill than unclaimed dimensions.
        /// </summary>
        private DimensionMappings GetDimensionMappingsRestoredFromAnchor(EssbaseDataConnection oldConnection, IRatDocument document)
        {
            var dimensionsFromAnchor = GetDimensionsFromAnchor(GetAnchorForConnection(document, oldConnection));
            var fingerPrintDimensions = oldConnection.GetDimensionsFromFingerPrint();
            var povDimensions = GetPovDimensions(oldConnection).ToList();

            // Except and Intersect are set operations, so each queue holds distinct names in
            // fingerprint order, minus any name that an anchor already uses.
            var povDimensionQueue = new Queue<string>(fingerPrintDimensions.Except(dimensionsFromAnchor.Values).Intersect(povDimensions));
            var nonPovDimensionQueue = new Queue<string>(fingerPrintDimensions.Except(dimensionsFromAnchor.Values).Except(povDimensions));

            var dimensionMappings = new DimensionMappings();

            foreach (var kv in dimensionsFromAnchor)
            {
                var value = fingerPrintDimensions.Contains(kv.Value) ? kv.Value : string.IsNullOrWhiteSpace(kv.Value) ? povDimensionQueue.Dequeue() : nonPovDimensionQueue.Dequeue();

                dimensionMappings.Add(kv.Key, value);
            }

            return dimensionMappings;
        }

        /// <summary>
        /// Only the first data object that uses the connection is considered, and First throws if
        /// no anchor is found for it.
        /// </summary>
        private ITagAnchor GetAnchorForConnection(IRatDocument document, EssbaseDataConnection connection)
        {
            var uniqueIdentifiers = _dataService.GetDataObjectIdsUsingThisConnection(document, connection.UniqueId).Take(1);
            return document.TagAnchors.GetAnchors(uniqueIdentifiers).First();
        }

        /// <summary>
        /// Only keys of the form DimN_Path are kept, mapped to DimN with the part before the first
        /// '~'; for example, "Dim3_Path" = "Market~East" gives Dim3 → "Market". A value with no '~'
        /// is kept whole.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetDimensionsFromAnchor(ITagAnchor tagAnchor)
        {
            var dimensions = new Dictionary<string, string>();

            foreach (var config in tagAnchor.Data.Configuration)
            {
                var matchExpression = Regex.Match(config.Key, @"^Dim(\d+)_Path$");

                if (matchExpression.Success)
                {
                    var value = config.Value.Split('~').First();

                    dimensions.Add($"Dim{matchExpression.Groups[1]}", value);
                }
            }

            return dimensions;
        }

        /// <summary>
        /// Looks up each mapping type's POV unique name in the connection configuration and drops
        /// blank results.
        /// </summary>
        private static IReadOnlyCollection<string> GetPovDimensions(EssbaseDataConnection connection)
        {
            return EssbaseDataAdaptor.MappingTypes
                                     .Select(EssbasePov.GetUniqName)
                                     .Select(pov => connection.Configuration[pov])
                                     .Where(d => !string.IsNullOrWhiteSpace(d))
                                     .ToReadOnly();
        }

        /// <summary>
        /// For each new config key, finds the migration row by its unique name and maps the key to
        /// the old config key of the row's associated dimension. A new unique name with no row
        /// throws.
        /// </summary>
        private IReadOnlyDictionary<string, string> GetNewToOldDimensionKeyMappings()
        {
            var dimensionKeyMappings = new Dictionary<string, string>();

            foreach (var newDimensionConfigKVMapping in NewDimensionMappings.UniqueNameByConfigKey)
            {
                var migratedDimension = _dimensionMigrationMappings[newDimensionConfigKVMapping.Value];

                // Top-member rows have no old dimension to map to, so their new keys are left out.
                if (migratedDimension.SelectedOption.IsTopMemberOption)
                {
                    continue;
                }

                var oldDimensionConfigKey = GetOldDimensionKeyByMigratedDimension(migratedDimension);

                dimensionKeyMappings.Add(newDimensionConfigKVMapping.Key, oldDimensionConfigKey);
            }

            return dimensionKeyMappings;
        }

        private string GetOldDimensionKeyByMigratedDimension(DimensionInfoRowViewModel migratedDimension)
        {
            var oldDimensionName = migratedDimension.SelectedOption.AssociatedDimension;

            return _oldDimensionMappings.GetConfigKey(oldDimensionName);
        }

        /// <summary>
        /// Duplicate unique names make ToDictionary throw.
        /// </summary>
        private static IReadOnlyDictionary<string, DimensionInfoRowViewModel> CreateMappingByUniqName(IEnumerable<DimensionInfoRowViewModel> dimensionMappings)
        {
            return dimensionMappings.ToDictionary(m => m.DimensionUniqueName, m => m);
        }

        private static IReadOnlyDictionary<string, string> InverseMapping(IReadOnlyDictionary<string, string> mapping)
        {
            return mapping.ToDictionary(kv => kv.Value, kv => kv.Key);
        }
    }
}
