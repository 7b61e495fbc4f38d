/*
 * Adaptor type tags, each built at compile time from the "TypeIs" prefix. Some suffixes differ
 * from their member names: DateTime ends in "Date", String in "Text", and UnsignedInteger in
 * "NonNegativeInteger".
 */
namespace Common.Constants
{
    public static class AdaptorTypes
    {
        private const string TypePrefix = "TypeIs";
        public const string Connection = TypePrefix + "Connection";
        public const string Sheet = TypePrefix + "Sheet";
        public const string DateTime = TypePrefix + "Date";
        public const string String = TypePrefix + "Text";
        public const string Monetary = TypePrefix + "Monetary";
        public const string Decimal = TypePrefix + "Decimal";
        public const string Integer = TypePrefix + "Integer";
        public const string UnsignedInteger = TypePrefix + "NonNegativeInteger";
    }
}
