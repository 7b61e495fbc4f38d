/*
 * Converts an XBRL measure to an XML element with a caller-chosen name, and back again.
 */
using System.Xml.Linq;
using TaxonomyData;

namespace Services.Serialization.Contracts
{
    public interface IXbrlMeasureSerializer
    {
        XElement ToXElement(string elementName, XbrlMeasure measure);

        XbrlMeasure FromXElement(XElement measureElement);
    }
}
