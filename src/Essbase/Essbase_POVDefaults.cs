/*
 * Holds the point-of-view dimension choice for four mapping types, with a display name, a unique
 * name and a validity flag each. Switch-based getters and setters route a MappingIdentifierType to
 * the matching property and throw for any other type. The ToStore variants turn the
 * blank-dimension marker into an empty string. GetAllDimensionNames builds a readable summary from
 * these values, and AllDimensionsValid combines the four flags.
 */
using Data;
using System;

namespace Essbase
{
    public class Essbase_POVDefaults
    {
       /// <summary>
       /// Marker unique name meaning no dimension is chosen; every ToStore property compares
       /// against it and hands out an empty string in its place.
       /// </summary>
       const string BlankDimension = "_RA_Blank_Dim";

        // cache the valid check from getting this from the Essbase cube fails
        // don't persist this so it must be checked each time
        public bool EntityDimValid { get; set; }
        public string EntityDimName { get; set; }
        public string EntityDimUniqueName { get; set; }
        /// <summary>
        /// Example: EntityDimUniqueName set to "_RA_Blank_Dim" yields "", while any other value,
        /// including null, is returned unchanged.
        /// </summary>
        public string EntityDimUniqueNameToStore => EntityDimUniqueName == BlankDimension ? string.Empty : EntityDimUniqueName;

        public bool YearDimValid { get; set; }
        public string YearDimName { get; set; }
        public string YearDimUniqueName { get; set; }
        public string YearDimUniqueNameToStore => YearDimUniqueName == BlankDimension ? string.Empty : YearDimUniqueName;

        public bool MonthDimValid { get; set; }
        public string MonthDimName { get; set; }
        public string MonthDimUniqueName { get; set; }
        public string MonthDimUniqueNameToStore => MonthDimUniqueName == BlankDimension ? string.Empty : MonthDimUniqueName;

        public bool UnitDimValid { get; set; }
        public string UnitDimName { get; set; }
        public string UnitDimUniqueName { get; set; }
        public string UnitDimUniqueNameToStore => UnitDimUniqueName == BlankDimension ? string.Empty : UnitDimUniqueName;

        /// <summary>
        /// Flags start true, so a new instance reports all dimensions valid until
        /// SetIsDimensionValid clears one. Names start empty rather than null.
        /// </summary>
        public Essbase_POVDefaults()
        {
            EntityDimValid = true;
            YearDimValid = true;
            MonthDimValid = true;
            UnitDimValid = true;
            EntityDimName = string.Empty;
            YearDimName = string.Empty;
            MonthDimName = string.Empty;
            UnitDimName = string.Empty;
            EntityDimUniqueName = string.Empty;
            YearDimUniqueName = string.Empty;
            MonthDimUniqueName = string.Empty;
            UnitDimUniqueName = string.Empty;
        }

        /// <summary>
        /// The four cases match the types in EssbasePov; any other value throws
        /// ArgumentOutOfRangeException, as in every switch below.
        /// </summary>
        public string GetDimensionName(MappingIdentifierType mappingType)
        {
            switch (mappingType)
            {
                case MappingIdentifierType.EntityIdentifier:
                    return EntityDimName;
                case MappingIdentifierType.PeriodYear:
                    return YearDimName;
                case MappingIdentifierType.PeriodMonth:
                    return MonthDimName;
                case MappingIdentifierType.UnitValue:
                    return UnitDimName;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
            }
        }

        public string GetDimensionUniqueName(MappingIdentifierType mappingType)
        {
            switch (mappingType)
            {
                case MappingIdentifierType.EntityIdentifier:
                    return EntityDimUniqueName;
                case MappingIdentifierType.PeriodYear:
                    return YearDimUniqueName;
                case MappingIdentifierType.PeriodMonth:
                    return MonthDimUniqueName;
                case MappingIdentifierType.UnitValue:
                    return UnitDimUniqueName;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
            }
        }

        /// <summary>
        /// Same routing, but through the ToStore properties, so a dimension set to the blank marker
        /// reads as empty here.
        /// </summary>
        public string GetDimensionUniqueNameToStore(MappingIdentifierType mappingType)
        {
            switch (mappingType)
            {
                case MappingIdentifierType.EntityIdentifier:
                    return EntityDimUniqueNameToStore;
                case MappingIdentifierType.PeriodYear:
                    return YearDimUniqueNameToStore;
                case MappingIdentifierType.PeriodMonth:
                    return MonthDimUniqueNameToStore;
                case MappingIdentifierType.UnitValue:
                    return UnitDimUniqueNameToStore;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
            }
        }
        /// <summary>
        /// No check is made on the value; callers decide validity, and AllDimensionsValid reads the
        /// result.
        /// </summary>
        public void SetIsDimensionValid( MappingIdentifierType mappingType, bool value )
        {
            switch( mappingType )
            {
                case MappingIdentifierType.EntityIdentifier:
                    EntityDimValid = value;
                    break;
                case MappingIdentifierType.PeriodYear:
                    YearDimValid = value;
                    break;
                case MappingIdentifierType.PeriodMonth:
                    MonthDimValid = value;
                    break;
                case MappingIdentifierType.UnitValue:
                    UnitDimValid = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException( nameof( mappingType ), mappingType, null );
            }
        }

        public void SetDimensionUniqueName(MappingIdentifierType mappingType, string value)
        {
            switch (mappingType)
            {
                case MappingIdentifierType.EntityIdentifier:
                    EntityDimUniqueName = value;
                    break;
                case MappingIdentifierType.PeriodYear:
                    YearDimUniqueName = value;
                    break;
                case MappingIdentifierType.PeriodMonth:
                    MonthDimUniqueName = value;
                    break;
                case MappingIdentifierType.UnitValue:
                    UnitDimUniqueName = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
            }
        }            

        public void SetDimensionName(MappingIdentifierType mappingType, string value)
        {
            switch (mappingType)
            {
                case MappingIdentifierType.EntityIdentifier:
                    EntityDimName = value;
                    break;
                case MappingIdentifierType.PeriodYear:
                    YearDimName = value;
                    break;
                case MappingIdentifierType.PeriodMonth:
                    MonthDimName = value;
                    break;
                case MappingIdentifierType.UnitValue:
                    UnitDimName = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
            }
        }
        /// <summary>
        /// Produces four newline-separated "label=value" lines in fixed order: entity, year, month,
        /// unit. Each value comes from GetDimensionDisplayName, so unset dimensions show the
        /// resource's none text.
        /// </summary>
        internal string GetAllDimensionNames()
        {
            return @"Entity Identifier=" + GetDimensionDisplayName( MappingIdentifierType.EntityIdentifier )
                   + "\nPeriod Year=" + GetDimensionDisplayName( MappingIdentifierType.PeriodYear )
                   + "\nPeriod Month=" + GetDimensionDisplayName( MappingIdentifierType.PeriodMonth )
                   + "\nUnit Value=" + GetDimensionDisplayName( MappingIdentifierType.UnitValue );
        }

        internal bool AllDimensionsValid()
        {
            // The non-short-circuit & still reads all four bools; the result is true only when
            // every flag is true.
            return EntityDimValid & YearDimValid & MonthDimValid & UnitDimValid;
        }
        /// <summary>
        /// Returns the display name when either the storable unique name or the name is non-blank.
        /// Example: a unique name of "_RA_Blank_Dim" stores as "", so with an empty name the
        /// resource text is returned. A unique name of "[Year]" with an empty name returns "".
        /// </summary>
        private string GetDimensionDisplayName( MappingIdentifierType mappingType )
        {
            if( !string.IsNullOrWhiteSpace( GetDimensionUniqueNameToStore( mappingType ) ) ||
                !string.IsNullOrWhiteSpace( GetDimensionName( mappingType ) ) )
            {
                return GetDimensionName( mappingType );
            }
            return Properties.Resources.CustomDimensionItemNoneDimensionText;
        }
    }
}
