/*
 * Converts an XbrlMeasure to and from an XML element whose name is chosen by the caller. All
 * attributes except Name are always written. Name is written only when the measure's optional name
 * has a value. Reading restores Name as an option, and the active-list flag is also read from a
 * second attribute, IsDefault.
 */
using System.Xml.Linq;
using Common.Extensions;
using Common.Helpers;
using Services.Serialization.Contracts;
using TaxonomyData;

namespace Services.Serialization
{
    /// <summary>
    /// Provides methods to serialize or deserialize xbrl measure info to or from xml.
    /// </summary>
    /// <remarks>Immutable.</remarks>
    internal sealed class XbrlMeasureSerializer : IXbrlMeasureSerializer
    {
        /// <inheritdoc/>
        public XElement ToXElement(string elementName, XbrlMeasure measure)
        {
            XElement measureElement = new XElement(
                elementName,
                new XAttribute("id", measure.Id),
                new XAttribute("value", measure.Value),
                new XAttribute("description", measure.Description),
                new XAttribute("type", measure.Type),
                new XAttribute("namespacePrefix", measure.NamespacePrefix),
                new XAttribute("namespaceUri", measure.NamespaceUri),
                new XAttribute("inActiveList", measure.InActiveList));
            // The Name attribute is added only when the option holds a value; an empty option
            // leaves it out.
            measure.Name.MatchExec(
                _ => measureElement.Add(new XAttribute("Name", _)));

            return measureElement;
        }

        /// <inheritdoc/>
        public XbrlMeasure FromXElement(XElement measureElement) =>
            new XbrlMeasure
            {
                Id = measureElement.ParseStringType("id"),
                Value = measureElement.ParseStringType("value"),
                Description = measureElement.ParseStringType("description"),
                Type = measureElement.ParseStringType("type").ToEnum<MeasureType>(),
                NamespacePrefix = measureElement.ParseStringType("namespacePrefix"),
                NamespaceUri = measureElement.ParseStringType("namespaceUri"),
                InActiveList = ParseInActiveList(measureElement),
                Name =
                    measureElement
                        .TryParseStringType("Name")
                        .AsStringOption()
            };

        /// <summary>
        /// Returns true if either inActiveList or IsDefault parses as true; the OrDefault parser
        /// lets an element carry just one of them, or neither.
        /// </summary>
        private static bool ParseInActiveList(XElement measureElement)
        {
            return measureElement.ParseBoolTypeOrDefault("inActiveList")
                   || measureElement.ParseBoolTypeOrDefault("IsDefault");
        }
    }
}
