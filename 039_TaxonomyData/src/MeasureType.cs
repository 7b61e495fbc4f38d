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
        Other
    }
}
