/*
 * Maps each of four mapping identifier types (entity, year, month, unit) to a pair of fixed key
 * strings, one for the unique name and one for the display name. The two lookup tables are built
 * once at type load and only read afterwards.
 */
using Data;
using System.Collections.Generic;

namespace Essbase
{
    internal static class EssbasePov
    {
        public const string EntityUniqName = "Ess_POV_EntityUniqName";
        public const string EntityName = "Ess_POV_EntityName";

        public const string YearUniqName = "Ess_POV_YearUniqName";
        public const string YearName = "Ess_POV_YearName";

        public const string UnitUniqName = "Ess_POV_UnitUniqName";
        public const string UnitName = "Ess_POV_UnitName";

        public const string MonthUniqName = "Ess_POV_MonthUniqName";
        public const string MonthName = "Ess_POV_MonthName";

        /// <summary>
        /// Both tables list the same four mapping types. A type added to MappingIdentifierType must
        /// be added to each table, or the getters below throw for it.
        /// </summary>
        private static readonly IReadOnlyDictionary<MappingIdentifierType, string> MappingTypeToUniqName = new Dictionary<MappingIdentifierType, string>
        {
            {MappingIdentifierType.EntityIdentifier, EntityUniqName},
            {MappingIdentifierType.PeriodMonth, MonthUniqName},
            {MappingIdentifierType.PeriodYear, YearUniqName},
            {MappingIdentifierType.UnitValue, UnitUniqName}
        };

        private static readonly IReadOnlyDictionary<MappingIdentifierType, string> MappingTypeToName = new Dictionary<MappingIdentifierType, string>
        {
            {MappingIdentifierType.EntityIdentifier, EntityName},
            {MappingIdentifierType.PeriodMonth, MonthName},
            {MappingIdentifierType.PeriodYear, YearName},
            {MappingIdentifierType.UnitValue, UnitName}
        };

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any mapping type missing from the
        /// table rather than returning null.
        /// </summary>
        public static string GetUniqName( MappingIdentifierType mappingType )
        {
            return MappingTypeToUniqName[mappingType];
        }

        public static string GetName( MappingIdentifierType mappingType )
        {
            return MappingTypeToName[mappingType];
        }
    }
}
