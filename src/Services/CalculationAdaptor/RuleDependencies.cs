/*
 * Keeps a private deep copy of a direct and an inverse dependency map, each from a string key to a
 * list of strings, so later edits to the caller's lists do not reach it. Clone passes the current
 * maps back through the constructor, giving an independent copy.
 */
using Data.Interfaces;
using EnsureThat;
using System.Collections.Generic;
using System.Linq;

namespace Services.CalculationAdaptor
{
    internal sealed class RuleDependencies
    {
        private readonly Dictionary<string, IList<string>> _directDependecies;
        private readonly Dictionary<string, IList<string>> _inverseDependencies;

        public RuleDependencies(IReadOnlyDictionary<string, IList<string>> directDependecies, IReadOnlyDictionary<string, IList<string>> inverseDependencies)
        {
            // Null maps throw here; a null list inside a map fails later in DeepClone.
            Ensure.That(directDependecies, nameof(directDependecies)).IsNotNull();
            Ensure.That(inverseDependencies, nameof(inverseDependencies)).IsNotNull();

            this._directDependecies = DeepClone(directDependecies);
            this._inverseDependencies = DeepClone(inverseDependencies);
        }

        /// <summary>
        /// Returns the internal dictionary itself, so callers can change it in place.
        /// </summary>
        public IDictionary<string, IList<string>> DirectDependecies
        {
            get
            {
                return this._directDependecies;
            }
        }

        public IDictionary<string, IList<string>> InverseDependencies
        {
            get
            {
                return this._inverseDependencies;
            }
        }

        public RuleDependencies Clone()
        {
            return new RuleDependencies(this._directDependecies, this._inverseDependencies);
        }

        private static Dictionary<string, IList<string>> DeepClone(IReadOnlyDictionary<string, IList<string>> dictionary)
        {
            return dictionary.ToDictionary(
                kv => kv.Key,
                kv => (IList<string>)kv.Value.ToList());
        }
    }
}
