/*
 * Groups calculations under an id. The validating constructor copies them into a list; the
 * parameterless one, used by XmlSerializer, leaves Calculations null until it is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models
{
    public sealed class EntryPoint
    {
        public EntryPoint()
        {
        }

        public EntryPoint(string id, IEnumerable<Calculation> calculations)
        {
            Ensure.That(id).IsNotNullOrWhiteSpace();
            Ensure.That(calculations).IsNotNull();

            Id = id;
            Calculations = calculations.ToList();
        }

        [XmlAttribute]
        public string Id { get; set; }

        public List<Calculation> Calculations { get; set; }

        /// <summary>
        /// True when the list holds no calculation.
        /// </summary>
        public bool IsEmpty => !Calculations.Any();
    }
}
