/*
 * Scope codes used in place of a country: one European Union value and one global value.
 */
namespace Common.Constants
{
    public static class CountryCodes
    {
        public const string EuropeanUnion = "Europe";
        public const string Global = "Global";
    }
}
