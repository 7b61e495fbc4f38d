/*
 * For each mapped dimension of a data object, looks up the configured member path in the
 * connection's dimension cache. When the member found has a path that differs other than by letter
 * case, the member's path is written back into the object's Configuration. Returns the old and new
 * path of each change. Dimensions with a blank path, or whose member cannot be found, are left
 * unchanged.
 */
using Data;
using DataAdaptors.Common.GenericDataConnection;
using Essbase.Data;
using System;
using System.Collections.Generic;

namespace Essbase.Services
{
    internal sealed class EssbasePathRestoringService : IEssbasePathRestoringService
    {
        public IReadOnlyCollection<(string oldPath, string newPath)> TryRestoreMemberPaths(IGenericDataObject dataObject, EssbaseDataConnection connection)
        {
            var result = new List<(string oldPath, string newPath)>();

            foreach (var dimensionName in GetDimensionNames(connection))
            {
                var path = GetPathForDimension(dataObject, dimensionName, connection);

                if (string.IsNullOrWhiteSpace(path))
                {
                    continue;
                }
                
                var member = TryFindMember(dimensionName, path, connection);

                // A case-only difference is not treated as a change, so nothing is written or
                // reported for it.
                if (member != null && !path.Equals(member.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    SetPath(dataObject, dimensionName, member.Path, connection);
                    result.Add((path, member.Path));
                }
            }

            return result.AsReadOnly();
        }

        private static IEnumerable<string> GetDimensionNames(EssbaseDataConnection connection) =>
            connection.DimensionMappings.UniqueNames;

        private static string GetPathForDimension(IGenericDataObject dataObject, string dimensionName, EssbaseDataConnection connection) =>
            connection.GetPathFromDataObjectConfig(dimensionName, dataObject, connection.DimensionMappings);

        /// <summary>
        /// The lookup tries display name, then path, then a search of the hierarchy, and the first
        /// non-null result wins. Text that matches a display name is therefore resolved by name
        /// even if it is also a path.
        /// </summary>
        private static CustomMemberItem TryFindMember(string dimensionName, string path, EssbaseDataConnection connection)
        {
            var dimension = connection.DimensionsCache.GetByUniqueName(dimensionName);

            return dimension.TryFindByDisplayName(path)
                ?? dimension.TryFindByPath(path)
                ?? EssbaseHelper.FindMemberFromHierarchy(dimension, path);
        }

        private static void SetPath(IGenericDataObject dataObject, string dimensionName, string path, EssbaseDataConnection connection)
        {
            // The configuration key for a dimension's path comes from the connection's dimension
            // mappings.
            var configKey = EssbaseHelper.GetConfigKeyForPath(dimensionName, connection.DimensionMappings);
            dataObject.Configuration[configKey] = path;
        }
    }
}
