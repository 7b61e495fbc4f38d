using Common;

namespace Data
{
    /// <summary>
    /// Stored as a byte, so at most 256 members; appending keeps existing stored values stable.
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
        PeriodTime
    }
}
