using System.ComponentModel;
using Common.Helpers;

namespace TaxonomyData
{
    public enum MeasureExponentsEnum
    {
        /// <summary>
        /// Hidden from listings.
        /// </summary>
        [IgnoreEnumMember]
        NotSet,

        [LocalizableDescription("EnumsMeasureExponentsEnumNone")]
        None,

        [LocalizableDescription("EnumsMeasureExponentsEnumSquared")]
        Squared,

        [LocalizableDescription("EnumsMeasureExponentsEnumCubed")]
        Cubed,

        /// <summary>
        /// Its empty description is meant to show as blank text.
        /// </summary>
        [Description("")]
        NotApplicable,

        // Other versions' files (032's other units dialog) name these members.
        [Description("Unit")]
        Unit,
        [Description("Micro")]
        Micro,
        [Description("Pico")]
        Pico,
        // Other versions' members, which 032's IntegerExponentToDescriptionConverter names.
        [Description("Ones")]
        Ones,
        [Description("Thousands")]
        Thousands,
        [Description("Millions")]
        Millions,
        [Description("Billions")]
        Billions
    }
}
