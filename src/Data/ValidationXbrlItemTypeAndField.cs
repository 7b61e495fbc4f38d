/*
 * Byte-backed field targets for XBRL validation. NotSet, at 0, carries IgnoreEnumMember, and
 * values run from Period_StartDate at 1 to Tuple at 9.
 */
using Common;
using Common.Helpers;

namespace Data
{
    public enum ValidationXbrlItemTypeAndField : byte
    {
        [IgnoreEnumMember]
        NotSet = 0,

        [LocalizableDescription("EnumsValidationXbrlItemTypeAndFieldPeriodStartDate")]
        Period_StartDate = 1,

        /// <summary>
        /// Keys do not always repeat the member name: this member's key reads XbrlTagElementName,
        /// so search by the key string itself.
        /// </summary>
        [LocalizableDescription("EnumsValidationXbrlItemTypeAndFieldXbrlTagElementName")]
        Tag_ElementName,

        [LocalizableDescription("EnumsValidationXbrlItemTypeAndFieldEntityIdentifierScheme")]
        Entity_IdentifierSchemeValue,

        [LocalizableDescription("EnumsValidationXbrlItemTypeAndFieldEntityIdentifier")]
        Entity_IdentifierValue,

        [LocalizableDescription("EnumsValidationXbrlItemTypeAndFieldXbrlTagActualValue")]
        Tag_ActualValue,

        [LocalizableDescription("EnumsValidationXbrlItemTypeAndFieldTaxonomyReference")]
        TaxonomyReference,

        [LocalizableDescription("EnumsValidationXbrlItemTypeAndFieldXbrlTagDimensionMember")]
        Tag_DimensionDomainMember,

        /// <summary>
        /// This member and Tuple carry no description key.
        /// </summary>
        Document_TaxonomyEntry,

        Tuple
    }
}
