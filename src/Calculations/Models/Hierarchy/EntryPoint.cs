/*
 * Pairs an entry point id with a list of section role strings, each written as its own
 * CalculationSectionRole element. The constructor checks the id and copies the roles into a new
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models.Hierarchy
{
    public sealed class EntryPoint
    {
        public EntryPoint()
        {
        }

        public EntryPoint(string id, IEnumerable<string> calculationSectionsRoles)
        {
            Ensure.That(id).IsNotNullOrWhiteSpace();
            Ensure.That(calculationSectionsRoles).IsNotNull();

            Id = id;
            CalculationSectionsRoles = calculationSectionsRoles.ToList();
        }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlElement("CalculationSectionRole")]
        public List<string> CalculationSectionsRoles { get; set; }
    }
}
