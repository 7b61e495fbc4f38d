/*
 * Wraps an ADOMD.NET dimension and exposes its names and member count. Each read of Hierarchies
 * builds a new list of hierarchy proxies.
 */
using System.Collections.Generic;
using System.Linq;
using Essbase.Data.Interfaces;
using Microsoft.AnalysisServices.AdomdClient;
using EnsureThat;

namespace Essbase.Data.Adomd
{
    internal sealed class AdomdDimensionProxy : AdomdProxyBase, IEssbaseDimension
    {
        private readonly Dimension _instance;

        public AdomdDimensionProxy(Dimension instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            _instance = instance;
        }

        /// <summary>
        /// Unboxes the DIMENSION_CARDINALITY property value as uint, which succeeds only if the
        /// stored value is exactly a uint. The read is not guarded by HandleExceptions.
        /// </summary>
        public uint MemberCount => (uint) _instance.Properties.Find("DIMENSION_CARDINALITY").Value;
        public string UniqueName => _instance.UniqueName;
        public string Name => _instance.Name;

        public IReadOnlyList<IEssbaseHierarchy> Hierarchies =>
            HandleExceptions(() => _instance.Hierarchies.Cast<Hierarchy>().Select(h => new AdomdHierarchyProxy(h))
                .ToList());
    }
}
