/*
 * Produces default or random value strings for an XBRL type name in a taxonomy, given the element
 * name and whether DPM mode applies.
 */
using Data;

namespace Services.Contracts
{
    public interface IPlaceholderObjectValueCreationService
    {
        string GetDefaultValue(string xbrlTypeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode);

        string GetRandomValue(string xbrlTypeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode);
    }
}
