/*
 * Names the fixed accounting dimensions and derives each one's configuration key by appending
 * "Path" or "Label" to its name, so "Account" yields "AccountPath" and "AccountLabel". The shared
 * Instance exposes these keys both as precomputed fields and as lists built from Dimensions.
 * Dimensions holds five names with Account first, while TypeNames leaves Account out, and
 * CustomSegment appears in neither list.
 */
using System.Collections.Generic;
using System.Linq;

namespace NetSuite.Constants
{
    public sealed class NetSuiteConstants
    {
        public static NetSuiteConstants Instance { get; } = new NetSuiteConstants();

        public const string AccountUniqDimensionName = "Account";
        public const string CustomSegmentUniqDimensionName = "CustomSegment";
        public const string ClassificationUniqDimensionName = "Classification";
        public const string DepartmentUniqDimensionName = "Department";
        public const string EntityUniqDimensionName = "Entity";
        public const string LocationUniqDimensionName = "Location";

        public const string ConnectionId = "ConnectionId";

        /// <summary>
        /// Builds a new array on every read by mapping each Dimensions entry through GetPathName,
        /// so its order matches Dimensions.
        /// </summary>
        public IReadOnlyList<string> ConfigurationPaths
        {
            get { return Dimensions.Select(GetPathName).ToArray(); }
        }

        public IReadOnlyList<string> ConfigurationLabels
        {
            get { return Dimensions.Select(GetLabel).ToArray(); }
        }

        /// <summary>
        /// Each field is computed once per instance with the same helpers the lists use, so it
        /// equals the matching list entry.
        /// </summary>
        public readonly string AccountPath = GetPathName(AccountUniqDimensionName);

        public readonly string EntityPath = GetPathName(EntityUniqDimensionName);

        public readonly string ClassificationPath = GetPathName(ClassificationUniqDimensionName);

        public readonly string DepartmentPath = GetPathName(DepartmentUniqDimensionName);

        public readonly string LocationPath = GetPathName(LocationUniqDimensionName);

        public readonly string AccountLabel = GetLabel(AccountUniqDimensionName);

        public readonly string ClassificationLabel = GetLabel(ClassificationUniqDimensionName);

        public readonly string DepartmentLabel = GetLabel(DepartmentUniqDimensionName);

        public readonly string EntityLabel = GetLabel(EntityUniqDimensionName);

        public readonly string LocationLabel = GetLabel(LocationUniqDimensionName);

        public readonly string[] CustomDimensionsNames = { };

        public readonly string[] CustomUniqDimensionsNames = { };

        /// <summary>
        /// Like Dimensions but without Account; a new array is returned on each read.
        /// </summary>
        public IReadOnlyList<string> TypeNames => new[]
            {
                EntityUniqDimensionName, ClassificationUniqDimensionName, DepartmentUniqDimensionName,
                LocationUniqDimensionName
            };

        /// <summary>
        /// Key naming is plain concatenation with no check on the input, so a null name gives just
        /// "Path".
        /// </summary>
        public static string GetPathName(string name)
        {
            return name + "Path";
        }

        public static string GetLabel(string name)
        {
            return name + "Label";
        }

        public IReadOnlyList<string> Dimensions => new[] {
            AccountUniqDimensionName, EntityUniqDimensionName,
            ClassificationUniqDimensionName, DepartmentUniqDimensionName,
            LocationUniqDimensionName
            };
    }
}
