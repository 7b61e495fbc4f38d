/*
 * Holds the entry points of a calculation set. The parameterless constructor serves XmlSerializer
 * and leaves EntryPoints null, while the other copies the given sequence into a new list.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Calculations.Models
{
    public sealed class CalculationContainer
    {
        public CalculationContainer()
        {
        }

        public CalculationContainer(IEnumerable<EntryPoint> entryPoints)
        {
            Ensure.That(entryPoints).IsNotNull();
            
            EntryPoints = entryPoints.ToList();
        }

        public List<EntryPoint> EntryPoints { get; set; }
    }
}
