/*
 * Wraps an ADOMD.NET hierarchy and exposes its levels as level proxies. Each read of Levels builds
 * a new list, with enumeration run through the base class's HandleExceptions.
 */
using System.Collections.Generic;
using System.Linq;
using Essbase.Data.Interfaces;
using Microsoft.AnalysisServices.AdomdClient;
using EnsureThat;

namespace Essbase.Data.Adomd
{
    internal class AdomdHierarchyProxy : AdomdProxyBase, IEssbaseHierarchy
    {
        private readonly Hierarchy _instance;

        public AdomdHierarchyProxy(Hierarchy instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            _instance = instance;
        }

        public IReadOnlyList<IEssbaseLevel> Levels => HandleExceptions(
            () => _instance.Levels.Cast<Level>().Select(l => new AdomdLevelProxy(l)).ToList());
    }
}
