/*
 * Exponent applied to a measure: None, Squared or Cubed, each with a localizable description key;
 * NotSet carries IgnoreEnumMember and NotApplicable has an empty Description.
 */
using System.ComponentModel;
using Common.Helpers;

namespace TaxonomyData
{
    public enum MeasureExponentsEnum
    {
        [IgnoreEnumMember]
        NotSet,

        [LocalizableDescription("EnumsMeasureExponentsEnumNone")]
        None,

        [LocalizableDescription("EnumsMeasureExponentsEnumSquared")]
        Squared,

        [LocalizableDescription("EnumsMeasureExponentsEnumCubed")]
        Cubed,

        [Description("")]
        NotApplicable
    }
}
