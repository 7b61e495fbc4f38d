/*
 * Lists the XSD facet kinds that restrict a type, plus NotSet and SubType. IsVerifiable returns
 * false for NotSet, Enumeration, Whitespace and SubType, and true for the ten other members.
 */
namespace TaxonomyData.Enums
{
    public enum XsdTypeRestrictionType
    {
        NotSet,
        Enumeration,
        FractionDigits,
        Length,
        MaxExclusive,
        MaxInclusive,
        MaxLength,
        MinExclusive,
        MinInclusive,
        MinLength,
        Pattern,
        TotalDigits,
        Whitespace,
        SubType
    }

    public static class XsdTypeRestrictionTypeExtensions
    {
        public static bool IsVerifiable(this XsdTypeRestrictionType xsdTypeRestrictionType)
        {
            // A member added to the enum counts as verifiable unless it is also added to this
            // exclusion list.
            return xsdTypeRestrictionType != XsdTypeRestrictionType.NotSet
                && xsdTypeRestrictionType != XsdTypeRestrictionType.Enumeration
                && xsdTypeRestrictionType != XsdTypeRestrictionType.Whitespace
                && xsdTypeRestrictionType != XsdTypeRestrictionType.SubType;
        }
    }
}
