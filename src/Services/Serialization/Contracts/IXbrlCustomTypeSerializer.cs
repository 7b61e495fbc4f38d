/*
 * Converts an XBRL custom type to an XML element and back again.
 */
using System.Xml.Linq;
using TaxonomyData;

namespace Services.Serialization.Contracts
{
    public interface IXbrlCustomTypeSerializer
    {
        XElement ToXElement(XbrlCustomType xbrlCustomType);
        XbrlCustomType FromXElement(XElement typeDeclarationElement);
    }
}
