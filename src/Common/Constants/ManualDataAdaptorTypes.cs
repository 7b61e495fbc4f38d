/*
 * Tag names for manually entered data, one per value type, all with the "man:" prefix. Date maps
 * to DateTag and String maps to TextTag.
 */
namespace Common.Constants
{
    public static class ManualDataAdaptorTypes
    {
        public const string Date = "man:DateTag";
        public const string Monetary = "man:MonetaryTag";
        public const string Decimal = "man:DecimalTag";
        public const string Integer = "man:IntegerTag";
        public const string NonNegativeInteger = "man:NonNegativeIntegerTag";
        public const string String = "man:TextTag";
    }
}
