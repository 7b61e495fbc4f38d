/*
 * Top of the hierarchy document: a severity, the calculation sections written as repeated
 * CalculationSection elements directly under it, and optional entry points. EntryPoints starts as
 * an empty list, which the constructor leaves unchanged. ShouldSerializeEntryPoints keeps the
 * EntryPoints element out of the XML while that list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models.Hierarchy
{
    public sealed class CalculationHierarchy
    {
        [XmlArray("EntryPoints")]
        [XmlArrayItem("EntryPoint")]
        public List<EntryPoint> EntryPoints { get; set; } = new List<EntryPoint>();

        public CalculationHierarchy()
        {
        }

        public CalculationHierarchy(string severity, IEnumerable<CalculationSection> calculationSections)
        {
            Ensure.That(severity).IsNotNullOrWhiteSpace();
            Ensure.That(calculationSections).IsNotNull();

            Severity = severity;
            CalculationSections = calculationSections.ToList();
        }

        [XmlAttribute]
        public string Severity { get; set; }

        [XmlElement("CalculationSection")]
        public List<CalculationSection> CalculationSections { get; set; }

        public bool ShouldSerializeEntryPoints()
        {
            return EntryPoints.Any();
        }
    }
}
