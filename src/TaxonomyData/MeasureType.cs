using Common.Helpers;

namespace TaxonomyData
{
    public enum MeasureType
    {
        /// <summary>
        /// NotSet still carries a description for display.
        /// </summary>
        [LocalizableDescription("EnumsMeasureTypeNone")]
        NotSet,

        Currency,
        Pure,
        Shares,
        Other,
        // Other versions' files (032's other units dialog) name this member.
        Measures
    }
}
