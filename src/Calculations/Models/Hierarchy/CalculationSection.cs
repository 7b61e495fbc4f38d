/*
 * A named group of hierarchy calculations identified by role and id, with each calculation written
 * as a repeated Calculation element. CalculationCount is stored as passed and is not checked
 * against the list length. Label is set only through its property, not by the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models.Hierarchy
{
    public sealed class CalculationSection
    {
        public CalculationSection()
        {
        }

        public CalculationSection(string role, string id, int calculationCount, IEnumerable<Calculation> calculations)
        {
            Ensure.That(role).IsNotNullOrWhiteSpace();
            Ensure.That(id).IsNotNullOrWhiteSpace();
            Ensure.That(calculations).IsNotNull();

            Role = role;
            Id = id;
            CalculationCount = calculationCount;
            Calculations = calculations.ToList();
        }

        [XmlAttribute]
        public string Role { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public int CalculationCount { get; set; }

        [XmlElement("Calculation")]
        public List<Calculation> Calculations { get; set; }
    }
}
