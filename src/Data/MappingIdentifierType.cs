/*
 * Byte-backed mapping identifier kinds. The first five carry LocalizableDescription keys formed
 * from MappingIdentifierType and the member name, while the rest carry literal
 * System.ComponentModel.Description text such as Column Headers.
 */
using Common;

namespace Data
{
    /// <summary>
    /// Numbers are implicit, from EntityIdentifier at 0 to Ratio at 10, so inserting a member moves
    /// every member after it.
    /// </summary>
    public enum MappingIdentifierType : byte
    {
        [LocalizableDescription("MappingIdentifierTypeEntityIdentifier")]
        EntityIdentifier,
        [LocalizableDescription("MappingIdentifierTypePeriodYear")]
        PeriodYear,
        [LocalizableDescription("MappingIdentifierTypePeriodMonth")]
        PeriodMonth,
        [LocalizableDescription("MappingIdentifierTypeUnitValue")]
        UnitValue,
        [LocalizableDescription("MappingIdentifierTypePeriodTime")]
        PeriodTime,
        // Another version's member, which 032's mapping table and its image converter use.
        [System.ComponentModel.Description("Column Headers")]
        ColumnHeaders,
        // Other versions' members, which 032's MappingEnumToImageConverter names.
        [System.ComponentModel.Description("Constant")]
        Constant,
        /// <summary>
        /// Written with its full namespace, since only Common is imported here.
        /// </summary>
        [System.ComponentModel.Description("Calculation")]
        Calculation,
        [System.ComponentModel.Description("Tag")]
        Tag,
        [System.ComponentModel.Description("Period")]
        Period,
        [System.ComponentModel.Description("Ratio")]
        Ratio
    }
}
