/*
 * Identifiers for XML namespaces, from Xsd and Xbrli to link, xlink, xbrldt and label; the casing
 * differs between members.
 */
namespace TaxonomyData
{
    public enum Namespaces
    {
        Xsd,
        utr,
        Xbrli,
        link,
        xlink,
        xbrldt,
        xml,
        gen,
        label
    }
}
