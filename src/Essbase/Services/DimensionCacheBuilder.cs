/*
 * Builds the cached dimension list for an Essbase connection. It returns an empty list when the
 * connection has no cube name or no cube is returned. When asked, it also compares a fingerprint
 * of the cube's current dimension unique names with the one stored in configuration and returns an
 * empty list flagged as altered if they differ. Otherwise each dimension is wrapped as an
 * EssbaseDimension. Those above the configured member limit are built from their unique name only;
 * the rest get their members loaded at once. Finally, dimensions named in configuration for a
 * mapping type are tagged with that type, which DataObjectCompleter relies on to find them.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Collections;
using Essbase.ConfigureParameters;
using Essbase.Data.Exceptions;
using Essbase.Data.Interfaces;
using Prism.Logging;

namespace Essbase.Services
{
    internal sealed class DimensionCacheBuilder : IDimensionCacheBuilder
    {
        private readonly ILoggerFacade _logger;
        private readonly IEssbaseConfigurationProvider _configurationProvider;

        public DimensionCacheBuilder(ILoggerFacade logger, IEssbaseConfigurationProvider configurationProvider)
        {
            _logger = logger;
            _configurationProvider = configurationProvider;
        }

        /// <summary>
        /// FingerprintAltered is true only on the fingerprint mismatch path; every other return,
        /// including the early empty ones, reports false.
        /// </summary>
        public (IReadOnlyCollection<EssbaseDimension> Dimensions, bool FingerprintAltered) CreateDimensionCache(
            EssbaseDataConnection connection, bool shouldFingerPrintBeMatched)
        {
            if (string.IsNullOrEmpty(connection.CubeName))
                return (Dimensions: CollectionEx.Empty<EssbaseDimension>(), FingerprintAltered: false);

            IEssbaseCube cube = connection.TryGetCube();
            if (cube == null)
                return (Dimensions: CollectionEx.Empty<EssbaseDimension>(), FingerprintAltered: false);

            // Materialising once gives the fingerprint check and the caching step the same
            // snapshot, in the same order, without enumerating the cube twice.
            var newDimensions = cube.Dimensions.ToList();

            // The && short-circuits, so no fingerprint is generated unless a match is requested.
            if (shouldFingerPrintBeMatched && HasDifferentFingerPrint(connection, newDimensions))
                return (Dimensions: CollectionEx.Empty<EssbaseDimension>(), FingerprintAltered: true);

            var cache = newDimensions.Select(d => CacheDimension(d, connection)).ToList();
            SetMappingTypes(cache, connection);

            return (Dimensions: cache, FingerprintAltered: false);
        }

        private static bool HasDifferentFingerPrint(EssbaseDataConnection connection, IEnumerable<IEssbaseDimension> newDimensions)
        {
            // A missing or blank stored fingerprint counts as a match, so such a connection never
            // reports an alteration.
            var oldFingerPrint = connection.Configuration.TryGetValue("FingerPrint") ?? string.Empty;
            if (string.IsNullOrWhiteSpace(oldFingerPrint))
                return false;

            // The fingerprint is built from unique names in cube order and compared as an exact
            // string.
            return connection.GenerateFingerPrint(newDimensions.Select(dimension => dimension.UniqueName)) != oldFingerPrint;
        }

        private EssbaseDimension CacheDimension(IEssbaseDimension dimension, EssbaseDataConnection connection)
        {
            // The comparison is strict: with a limit of 1000, a dimension of 1000 members has its
            // members loaded, while one of 1001 becomes static.
            if (dimension.MemberCount > _configurationProvider.DimensionMembersLimit)
                return CreateStaticDimension(dimension, connection);

            return CreateNonStaticDimension(dimension, connection);
        }

        private EssbaseDimension CreateNonStaticDimension(
            IEssbaseDimension dimension,
            EssbaseDataConnection connection)
        {
            return new EssbaseDimension(
                new CustomDimensionItem(dimension), dimension.MemberCount,
                connection.DoesAllowDuplicateMemberNames,
                TryGetDimensionMembers(dimension),
                _configurationProvider);
        }

        private IReadOnlyList<EssbaseMemberInfo> TryGetDimensionMembers(IEssbaseDimension dimension)
        {
            try
            {
                // Only EssbaseErrorResponseException is caught here; any other exception
                // propagates out of CreateDimensionCache.
                return EssbaseHelper.GetMembersFromDimension(dimension, _configurationProvider);
            }
            catch (EssbaseErrorResponseException exception)
            {
                _logger.Error($"Error occurred while fetching Essbase Dimension Members - {exception}");
                // The dimension stays in the cache with its reported MemberCount even though it
                // has no members loaded.
                return new List<EssbaseMemberInfo>();
            }
        }

        private EssbaseDimension CreateStaticDimension(IEssbaseDimension dimension, EssbaseDataConnection connection)
        {
            return new EssbaseDimension(new CustomDimensionItem(dimension), dimension.MemberCount,
                connection.DoesAllowDuplicateMemberNames, dimension.UniqueName, _configurationProvider);
        }

        private static void SetMappingTypes(IReadOnlyCollection<EssbaseDimension> dimensionCache, EssbaseDataConnection connection)
        {
            var mappingTypes = EssbaseDataAdaptor.MappingTypes;
            foreach (var mappingType in mappingTypes)
            {
                // Mapping types with no configured dimension name are skipped. If two types name
                // the same dimension, the type that comes later in MappingTypes overwrites the
                // earlier one's DimensionType.
                if (!connection.Configuration.TryGetValue(EssbasePov.GetUniqName(mappingType), out var dimensionName))
                    continue;

                // Matching uses case-sensitive string equality on the unique name, and a name
                // found in no cached dimension is ignored.
                var dimension = dimensionCache.FirstOrDefault(d => d.CustomDimension.UniqueName == dimensionName);
                if (dimension != null)
                {
                    dimension.DimensionType = mappingType;
                }
            }
        }
    }
}
