/*
 * Fills in hierarchy selections that a data object lacks, working on a clone so the caller's
 * object is left as it was. For each type in EssbaseDataAdaptor.MappingTypes, ResolveMapping finds
 * the hierarchy that the connection configures for that type. If the clone has no path for that
 * hierarchy, it asks the mapping service for a value. It then finds the cached dimension tagged
 * with that mapping type and the member whose resolved display name matches the value. It writes
 * that member's path and label into the clone's configuration. Any empty lookup ends the work for
 * that type only, so the other types are still resolved.
 */
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.Mapping;
using System.Linq;

namespace Essbase.Services
{
    internal sealed class DataObjectCompleter : IDataObjectCompleter
    {
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly global::Services.Contracts.Mapping.IMappingService _mappingService;

        public DataObjectCompleter(IGenericDataObjectFactory genericDataObjectFactory,
            global::Services.Contracts.Mapping.IMappingService mappingService)
        {
            _genericDataObjectFactory = genericDataObjectFactory;
            _mappingService = mappingService;
        }

        /// <summary>
        /// Uses the default mapping finder.
        /// </summary>
        public IGenericDataObject GetMappedValueDataObject(IGenericDataObject dataObject, IRatDocument document,
            EssbaseDataConnection connection)
        {
            return GetMappedValueDataObject(dataObject, document, connection, MappingFinder.Instance);
        }


        /// <summary>
        /// Gets mapped data object containing all the relevant information (name, label, mapped value, etc.) correctly mapped.
        /// Provided data object passed as a parameter is cloned not to be affected.
        /// </summary>
        public IGenericDataObject GetMappedValueDataObject(IGenericDataObject dataObject, IRatDocument document,
            EssbaseDataConnection connection, IMappingFinder mappingFinder)
        {
            // Cloning first means every configuration write in ResolveMapping lands on the copy
            // that is returned.
            var newDataObject = _genericDataObjectFactory.Clone(dataObject);

            var mappingTypes = EssbaseDataAdaptor.MappingTypes;
            // All types write into the same clone, each under keys derived from its own hierarchy.
            foreach (var mappingType in mappingTypes)
            {
                ResolveMapping(newDataObject, mappingType, document, connection, mappingFinder);
            }
            return newDataObject;
        }

        private void ResolveMapping(IGenericDataObject dataObject, MappingIdentifierType mappingType,
            IRatDocument document, EssbaseDataConnection connection, IMappingFinder mappingFinder)
        {
            // A null or empty hierarchy name means this mapping type is not configured on the
            // connection, so there is nothing to resolve.
            var configKey = EssbasePov.GetUniqName(mappingType);
            var hierarchy = connection.Configuration[configKey];

            if (string.IsNullOrEmpty(hierarchy)) return;

            var path = connection.GetPathFromDataObjectConfig(hierarchy, dataObject, connection.DimensionMappings);

            // This check passes only when the data object gives no path for the hierarchy, so an
            // existing path is never overwritten.
            if (!IsEmptyPath(path)) return;

            var mappedValue = _mappingService.GetMappedValue(mappingType, dataObject, connection, document, mappingFinder).AdaptorValue;
            if (string.IsNullOrEmpty(mappedValue)) return;

            // This match works only because DimensionCacheBuilder.SetMappingTypes sets
            // DimensionType on cached dimensions; if two dimensions carry the same type, the first
            // one in the cache is used.
            var mappedDimension = TryGetMappedDimension(connection, mappingType);
            if (mappedDimension == null) return;

            // The mapped value passes through EssbaseHelper.GetResolvedValue, the same
            // normalisation HierarchyGenerator applies to its index keys, so both sides of the
            // lookup agree.
            var mappedMember = TryGetMappedMember(mappedDimension, mappedValue);
            if (mappedMember == null) return;

            var configPathKey = EssbaseHelper.GetConfigKeyForPath(hierarchy, connection.DimensionMappings);
            var configLabelKey = EssbaseHelper.GetConfigKeyForLabel(hierarchy, connection.DimensionMappings);

            // The member is looked up again in the dimension hierarchy by its display label to
            // obtain its full path and display text.
            var foundMappedValue = EssbaseHelper.FindMemberFromHierarchy(mappedDimension, mappedMember.MemberInfo.DisplayLabel);

            // These keys are derived from the hierarchy, so a later GetPathFromDataObjectConfig
            // call for this hierarchy finds this path.
            dataObject.Configuration[configPathKey] = foundMappedValue.Path;
            dataObject.Configuration[configLabelKey] = foundMappedValue.DisplayText;
        }

        private static bool IsEmptyPath(string path) => string.IsNullOrEmpty(path);

        private static EssbaseDimension TryGetMappedDimension(EssbaseDataConnection connection, MappingIdentifierType mappingType)
        {
            return connection.DimensionsCache.FirstOrDefault(dim =>
            {
                return dim.DimensionType == mappingType;
            });
        }

        private static CustomMemberItem TryGetMappedMember(EssbaseDimension mappedDimension, string mappedValue)
        {
            return mappedDimension.TryFindByDisplayName(EssbaseHelper.GetResolvedValue(mappedValue));
        }
    }
}
