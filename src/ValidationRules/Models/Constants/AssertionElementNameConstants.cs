/*
 * Holds the element name under which AssertionBase writes its FilterSet.
 */
namespace ValidationRules.Models.Constants
{
    public static class AssertionElementNameConstants
    {
        public const string GroupFiltersName = "GroupFilters";
    }
}
